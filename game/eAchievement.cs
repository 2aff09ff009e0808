/// <summary>
/// The achievements reported by GameMode, in the order of their IDs in PlatformData.Achievements.
/// </summary>
public enum eAchievement
{
    AvoidZombies2KM,
    HitCombo150,
    KillZombieAfterDeath,
    Play100Times
}
