// Stand-in for the advertising services (video, full-screen and more-games ads): no ad is ever
// available, so no video starts, full-screen ads are not shown and more-games does nothing.
public class AdsStandIn : IAdsAdapter
{
    public override bool IsVideoAdAvailable()
    {
        return false;
    }
}
