/*
 * Defines the purchasable maps and their unlock state, kept in the player's data. Maps builds a
 * fixed list of three maps once, on first access. GetMap looks one up by id. IsUnlocked reads and
 * writes the player's owned-map table and saves on every write. BuyMap checks cash, deducts it,
 * unlocks the map, refreshes the map screen and offers a share popup for paid maps.
 */
using System;
using System.Collections.Generic;

public class Map
{
	/// <summary>
	/// The numeric values are added as an offset to UNLOCK_MAP in BuyMap to pick a share type.
	/// </summary>
	public enum eMapId
	{
		city = 1,
		desert = 2,
		winter = 3,
		ANY = 4,
	}
	
	private static List<Map> _maps;

	public eMapId MapId;
	public string Name
	{
		get { return Localization.Localize(name); }
	}
	private string name;
	
	public int UnlockCash;
	
	public Map(eMapId mapId, string name, int unlockCash)
	{
		this.MapId = mapId;
		this.name = name;
		this.UnlockCash = unlockCash;
		
		// A map with zero cost is marked owned as soon as it is built, which saves player data;
		// CGame.Instance.player must already exist.
		if( !IsUnlocked && UnlockCash == 0 )
			IsUnlocked = true;
	}

	public bool IsUnlocked
	{
		get{
			// The all-items purchase unlocks every map, whatever the owned table says.
			return CGame.Instance.player.Has_IAP_UnlockedAllItem ||
				( CGame.Instance.player.ownedMaps.ContainsKey(MapId) && CGame.Instance.player.ownedMaps[MapId] ); 
		}
		set{
			CGame.Instance.player.ownedMaps[MapId] = value;
			CGame.Instance.player.SaveData();
		}
	}
	
	public void BuyMap()
	{
		if( CGame.Instance.player.Cash >= UnlockCash )
		{
			CGame.Instance.player.Cash -= UnlockCash;
			IsUnlocked = true;
			CGame.popupLayer.RefreshMapGUI();
			
			PluginManager.analytics.TrackEvent(eEvent.UnlockMap, new Dictionary<string, string>(){{ "value", MapId.ToString() }}, false);

			// For example, winter (3) maps to UNLOCK_MAP + 3.
			eFacebookShareType shareType = (eFacebookShareType)(eFacebookShareType.UNLOCK_MAP + (int)MapId);
			
			// Free maps unlock without a share popup.
			if( UnlockCash > 0 )
				CGame.popupLayer.ShowSharePopupGUI( shareType,
				                                   string.Format( Localization.Localize("SHAREPOPUP_mapbuy_title").Replace("{0}", Smile.FONT_COLOR_RESULTS_YELLOW + "{0}[#FFFFFF]"), Name ),
				                                   Localization.Localize("SHAREPOPUP_mapbuy_fbcaption"),
				                                   string.Format( Localization.Localize("SHAREPOPUP_mapbuy_fbmessage"), Name ) );
		}
		else
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
	}
	
	public static List<Map> Maps
	{
		get{
			if( _maps == null )
			{
				_maps = new List<Map>();
				_maps.Add( new Map(eMapId.desert, "MAPGUI_desert", 0) );
				_maps.Add( new Map(eMapId.city, "MAPGUI_city", 15000) );
				_maps.Add( new Map(eMapId.winter, "MAPGUI_tundra", 25000) );
			}
			return _maps;
		}
	}
	
	public static Map GetMap( eMapId mapId )
	{
		foreach( Map map in Maps )
			if( map != null && map.MapId == mapId )
				return map;
		// Returns null for an id not in the list, such as ANY.
		return null;
	}
}
