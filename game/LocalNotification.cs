/*
 * Schedules reminder notifications through the platform plugin whenever the app is backgrounded or
 * closed. Three fixed reminders are set for 24, 48 and 72 hours later. When the energy system is
 * on and energy is below maximum, a fourth is set for when energy should be full again. The paused
 * flag keeps a quit that follows a pause from scheduling the same set a second time.
 */
using UnityEngine;

public class LocalNotification : MonoBehaviour
{
	public static LocalNotification Instance;
	
	/// <summary>
	/// Holds the last value passed to OnApplicationPause, read by OnApplicationQuit.
	/// </summary>
	private bool paused = false;

	public LocalNotification()
	{
	
	}

	void Awake()
	{
		Instance = this;
	}
	
	void OnApplicationPause(bool pause)
	{
		paused = pause;
		if( pause )
		{
			PluginManager.core.SendLocalNotification(60 * 60 * 24, Localization.Localize("LOCALNOTI_24h"));
			PluginManager.core.SendLocalNotification(60 * 60 * 24 * 2, Localization.Localize("LOCALNOTI_48h"));
			PluginManager.core.SendLocalNotification(60 * 60 * 24 * 3, Localization.Localize("LOCALNOTI_72h"));
			
			if( CGame.HasEnergySystem && CGame.Instance.player.GetEnergy() < CGame.Instance.player.GetMaxEnergy() )
			{
				// Remaining countdown for the unit now recharging plus a full recharge period per
				// further missing unit; e.g. max 5, energy 2, countdown 120 gives 120 + 2 *
				// ENERGY_RECHARGE_TIME.
				int time = (int)CGame.Instance.player.GetRechargeCountdown() + Player.ENERGY_RECHARGE_TIME * Mathf.Max(0, CGame.Instance.player.GetMaxEnergy() - CGame.Instance.player.GetEnergy() - 1 );
				
				// Picks one of the two messages with equal chance.
				if( Random.value < 0.5f )
					PluginManager.core.SendLocalNotification(time, Localization.Localize("LOCALNOTI_keys_full_1"));
				else
					PluginManager.core.SendLocalNotification(time, Localization.Localize("LOCALNOTI_keys_full_2"));
			}
		}
	}

	void OnApplicationQuit()
	{
		if( !paused )
		{
			PluginManager.core.SendLocalNotification(60 * 60 * 24, Localization.Localize("LOCALNOTI_24h"));
			PluginManager.core.SendLocalNotification(60 * 60 * 24 * 2, Localization.Localize("LOCALNOTI_48h"));
			PluginManager.core.SendLocalNotification(60 * 60 * 24 * 3, Localization.Localize("LOCALNOTI_72h"));
			
			if( CGame.HasEnergySystem && CGame.Instance.player.GetEnergy() < CGame.Instance.player.GetMaxEnergy() )
			{
				int time = (int)CGame.Instance.player.GetRechargeCountdown() + Player.ENERGY_RECHARGE_TIME * Mathf.Max(0, CGame.Instance.player.GetMaxEnergy() - CGame.Instance.player.GetEnergy() - 1 );
				
				if( Random.value < 0.5f )
					PluginManager.core.SendLocalNotification(time, Localization.Localize("LOCALNOTI_keys_full_1"));
				else
					PluginManager.core.SendLocalNotification(time, Localization.Localize("LOCALNOTI_keys_full_2"));
			}
		}
	}
}
