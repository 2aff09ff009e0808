/// <summary>
/// The screens IAnalyticsAdapter.PageView can report; the game reports none.
/// </summary>
public enum ePageView
{
}
