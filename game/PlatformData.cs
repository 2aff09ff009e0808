/// <summary>
/// Holds build-wide settings as public static mutable fields, so any code can read or change them
/// without an instance: feature switches, the target store, service keys, and ordered lists of
/// leaderboard, achievement and purchase ids.
/// </summary>
public class PlatformData
{
    public static bool EnableChartboost = true;
    public static bool EnableUnityAds = true;
    public static bool EnableFlurry = true;
    public static bool EnableFacebook = true;

    public static bool EnableIAPs = true;
    public static bool EnableCloud = true;
    public static bool EnableLeaderboards = true;
    public static bool EnableAchievements = true;
    public static bool EnableNotifications = true;
    public static bool EnableMoreGames = true;

    /// <summary>
    /// Defaults to the GooglePlay member of the eStore enum declared below.
    /// </summary>
    public static eStore Store = eStore.GooglePlay;
    public static string StoreLink = "https://play.google.com/store/apps/details?id=com.garvivio.routez";

    public static string ChartboostAppID = "CHARTBOOST_APP_ID";
    public static string ChartboostSignature = "CHARTBOOST_APP_SIGNATURE";

    /// <summary>
    /// Eleven ids; the array offers only its index as a key, so reordering changes which id an
    /// index returns.
    /// </summary>
    public static string[] Leaderboards = new string[]{
		"CggIg-21iR4QAhAH",
		"CggIg-21iR4QAhAI",
		"CggIg-21iR4QAhAJ",
		"CggIg-21iR4QAhAK",
		"CggIg-21iR4QAhAL",
		"CggIg-21iR4QAhAM",
		"CggIg-21iR4QAhAN",
		"CggIg-21iR4QAhAO",
		"CggIg-21iR4QAhAP",
		"CggIg-21iR4QAhAQ",
		"CggIg-21iR4QAhAR"
	};

    /// <summary>
    /// The same positional rule applies to these five ids.
    /// </summary>
    public static string[] Achievements = new string[]{
		"CggIg-21iR4QAhAG",
		"CggIg-21iR4QAhAC",
		"CggIg-21iR4QAhAD",
		"CggIg-21iR4QAhAE",
		"CggIg-21iR4QAhAF"
	};

    /// <summary>
    /// Seven product ids; C# allows the trailing comma and it adds no element.
    /// </summary>
    public static string[] IAPs = new string[]{
		"removeadsunlimitedkeys",
		"coindoubler",
		"coinpackxs",
		"coinpacks",
		"coinpackm",
		"coinpackl",
		"coinpackxl",
	};

	public static string PublicKey = "GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	public static string AppID 	= "APP_ID";
	public static string UnityAdAppID = "UNITY_ADS_APP_ID";
    public static string FlurryApiKey = "FLURRY_API_KEY";
}

/// <summary>
/// Members get implicit values from 0 in declaration order (AppStore 0, GooglePlay 1), so inserting
/// one renumbers those after it.
/// </summary>
public enum eStore
{
    AppStore,
    GooglePlay,
    Amazon,
    WindowsPhone,
    Mac,
    Steam,
	Samsung,
	SlideMe,
	Yandex,
	GetJar,
	PlayStation,
	XBox,
}
