/// <summary>
/// The events the game reports to analytics.
/// </summary>
public enum eEvent
{
    START_GAMEMODE,
    LevelUp,
    UnlockMap,
    Repairing_Refueling,
    dailyBonusReceived,
    control_type,
    value_level,
    value_distance,
    value_combo,
    IAPPuchased,
    IAPCracked
}
