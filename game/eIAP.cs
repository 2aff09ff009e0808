/// <summary>
/// The store's products. The first seven follow the store IDs in PlatformData.IAPs.
/// </summary>
public enum eIAP
{
    go_premium,
    pack_double_cash,
    pack_0,
    pack_1,
    pack_2,
    pack_3,
    pack_4,
    energie_upgrade,
    unlock_all,
    free_cash
}
