/*
 * Builds a full-screen statistics popup that lists the player's progress as title/value rows. Init
 * sets up the title and OK labels, creates one row per entry from two parallel lists, darkens what
 * is behind, pins the title and OK button near the screen corners, and wires OK and Back to the
 * same close action. The background sprite is sized to the screen plus 2 units in each direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserStatisticGUI : GUIPopup {
	
	public PackedSprite ps_bgr;
	
	public SpriteText lbl_title;
	public UIButton btn_ok;
	
	public Transform t_start_position;
	public UserStatisticItemGUI p_UserStatisticItemGUI;
	
	public void Init()
	{
		InitLabels();
		InitButtons();
		InitStatistics();
		
		BlackGUIBehind();
		PositionThis();
		
		InitOkButtons();
		InitBackButton(OnOk);
		
		ps_bgr.SetSize(GfxSettings.Instance().GetScreenWidth() + 2, GfxSettings.Instance().GetScreenHeight() + 2);
	}

	private void InitLabels()
	{
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

		lbl_title.SetText(Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("STATISTICS_title").ToUpper());
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
	}

	private void InitButtons()
	{
		btn_ok.AddInputDelegate(OnBtn_OK_Input);
	}
	
	private void InitOkButtons()
	{
		btn_ok.OnPressInput = OnOk;
		List<UIButton> okButtons = new List<UIButton> {btn_ok};
		
		// With only one button in the list, a negative _selectedOkButton falls back to index 0,
		// which is btn_ok.
		InitOkButtons(okButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private void InitStatistics()
	{
		List<string> titles = GetTitles();
		List<string> texts = GetTexts();
		
		// Titles and texts are parallel lists of 17 entries each. The loop counts titles and
		// indexes texts, so both lists must keep the same length and order.
		for(int i = 0; i < titles.Count; i++)
		{
			UserStatisticItemGUI statItem = Instantiate(p_UserStatisticItemGUI) as UserStatisticItemGUI;
			
			statItem.Init(titles[i], texts[i]);
			statItem.transform.parent = t_start_position;
			// Each row sits 35 units below the previous one, so the 17th row (i = 16) ends up at y
			// = -560 under t_start_position.
			statItem.transform.localPosition = new Vector3(0, -i * 35, -1);
		}
	}
	
	private List<string> GetTitles()
	{
		List<string> ret = new List<string>();
			
		ret.Add("Level:");
		ret.Add("Cash:");
		ret.Add("Runs:");
		// An empty title with an empty text makes a blank row that separates the groups.
		ret.Add("");
		ret.Add("High score:");
		ret.Add("Best distance:");
		ret.Add("Driven distance:");
		ret.Add("Most kills:");
		ret.Add("Overall kills:");
		ret.Add("Highest combo:");
		ret.Add("");
		ret.Add("Cars owned:");
		ret.Add("Maps owned:");
		ret.Add("Weapons owned:");
		ret.Add("Boosts unlocked:");
		ret.Add("");
		ret.Add("Facebook liked:");
		
		return ret;
	}
	
	private List<string> GetTexts()
	{
		List<string> ret = new List<string>();
		
		ret.Add("" + CGame.Instance.player.Level);
		ret.Add("" + Util.FormatCash(CGame.Instance.player.Cash));
		// The Runs row is filled from player.Day.
		ret.Add("" + Util.FormatCash(CGame.Instance.player.Day));
		ret.Add("");
		ret.Add("" + Util.FormatCash(CGame.Instance.player.HiScore));
		ret.Add("" + Util.FormatCash(CGame.Instance.player.DistanceRecord) + " m");
		ret.Add("" + Util.FormatCash(CGame.Instance.player.DrivenDistance) + " m");
		ret.Add("" + Util.FormatCash(CGame.Instance.player.ZombiesKilledInOneRunMax));
		ret.Add("" + Util.FormatCash(CGame.Instance.player.ZombiesKilled));
		ret.Add("" + Util.FormatCash(CGame.Instance.player.ComboMax));
		ret.Add("");
		// These rows read "owned / total", for example "3 / 8" for three of eight vehicles.
		ret.Add(""	+ CGame.Instance.player.ownedVehicles.Count + " / " + Vehicle.vehicleParams.Count);
		ret.Add(""	+ CGame.Instance.player.ownedMaps.Count + " / " + Map.Maps.Count);
		// One is taken off the total weapon count so that the row does not count None (no weapon).
		ret.Add(""	+ CGame.Instance.player.ownedWeapons.Count + " / " + (Weapon.weaponParams.Count - 1 /* eWeaponID.None */));
		ret.Add("" + PerkItem.GetUnlockedPerksCount() + " / " + PerkItem.PerkItems.Count);
		ret.Add("");
		ret.Add("" + (CGame.Instance.player.IsFacebookLiked ? "Yes" : "No"));
		
		return ret;
	}
	
	
	private void PositionThis()
	{
		// Half-screen sizes give the corners: with a screen width of 960, the half is 480, so the
		// title sits at x = -430 and the OK button at x = 330.
		float width = GfxSettings.Instance().GetScreenWidth() / 2f;
		float height = GfxSettings.Instance().GetScreenHeight() / 2f;
		
		lbl_title.transform.localPosition = new Vector3(-width + 50, height - 50, -5); // Baloldalt van és esetleg belógna a kijelzőből
		btn_ok.transform.localPosition = new Vector3(width - 150, -height + 70, -5); // Jobboldalt van és esetleg belógna a kijelzőből
	}
	
	private void OnBtn_OK_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:

			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				return;
			
			OnOk();
			break;
		}
	}
	
	/// <summary>
	/// Both OK and Back end here; no sound is played, unlike the other popups.
	/// </summary>
	private void OnOk()
	{
		CGame.popupLayer.CloseUserStatisticGUI();
	}
}
