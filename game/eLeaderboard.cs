/// <summary>
/// The leaderboards, in the order of their IDs in PlatformData.Leaderboards.
/// </summary>
public enum eLeaderboard
{
    City_Distance,
    City_Score,
    City_ZombiesKilled,
    Desert_Distance,
    Desert_Score,
    Desert_ZombiesKilled,
    Winter_Distance,
    Winter_Score,
    Winter_ZombiesKilled,
    Total_KM,
    Total_ZombiesKilled
}
