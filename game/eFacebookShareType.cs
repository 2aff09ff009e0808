/// <summary>
/// What a Facebook post shares. The vehicle entries follow BoughtCar in Vehicle.eVehicleID order,
/// so both 1 + vehicle id and BoughtCar + vehicle id land on them; the map entries follow
/// UNLOCK_MAP in Map.eMapId order.
/// </summary>
public enum eFacebookShareType
{
    highScore,
    BoughtCar,
    BoughtCar_OldCar,
    BoughtCar_Jeep,
    BoughtCar_Buggy,
    BoughtCar_Hotrod,
    BoughtCar_Hummer,
    BoughtCar_Slicer,
    BoughtCar_TheMadness,
    BoughtCar_Agera,
    BoughtCar_Car10,
    bestDistance,
    bestKill,
    bestCombo,
    levelUp,
    UNLOCK_MAP,
    UNLOCK_MAP_city,
    UNLOCK_MAP_desert,
    UNLOCK_MAP_winter
}
