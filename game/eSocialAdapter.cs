/// <summary>
/// The sign-in services behind PluginManager.social.
/// </summary>
public enum eSocialAdapter
{
    GooglePlayServices,
    Facebook
}
