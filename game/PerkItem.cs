/*
 * Describes a perk with an ID, a required player level, a cash cost and localization keys, and
 * holds a static catalogue of perks. The catalogue is built on first access to PerkItems.
 * GetPerkItem searches it by ID, and GetUnlockedPerksCount compares each entry's required level
 * with the current player's level.
 */
using System.Collections.Generic;

public class PerkItem
{
	public enum eID
	{
		none = 0,
		instant_beast_mode = 1,
		ammo_boost = 2,
		more_powerups = 3,
		rage = 4,
		final_revenge = 5,
		keep_combo = 6
	}
	
	eID _id;
	int _requiredLevel;
	
	int _cash;
	
	string _name;
	string _description;
	
	public PerkItem(eID id, int requiredLevel, int cash, string name, string description)
	{
		_id = id;
		_requiredLevel = requiredLevel;
		
		_cash = cash;
		
		_name = name;
		_description = description;
	}
	
	public eID ID
	{
		get { return _id; }
	}
	
	public int RequiredLevel
	{
		get { return _requiredLevel; }
	}
	
	public int Cash
	{
		get { return _cash; }
	}
	
	/// <summary>
	/// Name and Description both store localization keys that are translated on each read.
	/// </summary>
	public string Name
	{
		get { return Localization.Localize(_name); }
	}
	
	public string Description
	{
		get { return Localization.Localize(_description); }
	}
	
	static List<PerkItem> _perkItems;
	public static List<PerkItem> PerkItems
	{
		get 
		{ 
			if(_perkItems == null)
			{
				_perkItems = new List<PerkItem>();
				
				// Five perks, listed in order of required level. none and final_revenge are
				// absent, so GetPerkItem returns null for them.
				_perkItems.Add(new PerkItem(eID.instant_beast_mode 	, 5, 200	, "PERK_1_title", "PERK_1_desc"));
				_perkItems.Add(new PerkItem(eID.ammo_boost 			, 10, 250	, "PERK_2_title", "PERK_2_desc"));
				_perkItems.Add(new PerkItem(eID.rage 				, 15, 350	, "PERK_4_title", "PERK_4_desc"));
				_perkItems.Add(new PerkItem(eID.keep_combo 			, 20, 500	, "PERK_5_title", "PERK_5_desc"));
				_perkItems.Add(new PerkItem(eID.more_powerups 		, 25, 800	, "PERK_3_title", "PERK_3_desc"));
			}
			
			return _perkItems; 
		}
	}
	
	public static PerkItem GetPerkItem(eID id)
	{
		foreach(PerkItem pi in PerkItems)
		{
			if(pi.ID == id)
				return pi;
		}
		
		return null;
	}
	
	public static int GetUnlockedPerksCount()
	{
		int count = 0;
		
		if(CGame.Instance.player != null)
		{
			foreach(PerkItem p in PerkItems)
			{
				// Example: at player level 15 the perks needing levels 5, 10 and 15 count, giving
				// 3. With no player the result is 0.
				if(p.RequiredLevel <= CGame.Instance.player.Level)
					count++;
			}
		}
		
		return count;
	}
}
