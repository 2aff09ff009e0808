using UnityEngine;

/// <summary>
/// One tutorial arrow shown by TutorialSystem: which tutorial, on which GUI layer.
/// </summary>
public class Tutorial
{
	/// <summary>
	/// Menu tutorials: an arrow on a button until the player has done what it points at.
	/// </summary>
	public enum eID
	{
		buy_vehicle,
		play_on_garage,
		select_desert,
		play_on_startgamemode,
		buy_upgrade_armor,
		buy_upgrade_armor2,
		buy_upgrade_fuel,
		buy_upgrade_fuel2,
	}

	/// <summary>
	/// Tutorials of the run, shown by TutorialGUI.
	/// </summary>
	public enum eIngameID
	{
		start,
		steering,
		combo,
		crash,
		jumper,
		beast,
	}

	public eID id;
	public GUILayer layer;
	public GameObject arrow;

	public Tutorial(eID id, GUILayer layer, GameObject arrow)
	{
		this.id = id;
		this.layer = layer;
		this.arrow = arrow;
	}
}
