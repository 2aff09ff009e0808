/*
 * Builds the map-selection popup: one list entry per map that has a matching item prefab, a cash
 * widget, a title and a back button, then wires them into the popup's ok-button navigation. Init
 * has to run its steps in the given order, because later steps read what earlier ones create.
 * Refresh and RefreshUserCashInfoGUI only update widgets that already exist. Both the back button
 * and a started map end by calling CloseMapGUI on the popup layer.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGUI : GUIPopup
{
	public SpriteText lbl_title;
	public UIButton btn_back;
	public UIScrollList scr_list;
	public List<MapItemGUI> p_mapItemGUIs;
	public UserCashInfoGUI userCashInfoGUIPrefab;
	private UserCashInfoGUI userCashInfoGUI;
	public PackedSprite ps_koszPrefab;
	private List<MapItemGUI> mapItemGUIs = new List<MapItemGUI>();
	
	/// <summary>
	/// PositionThis moves the cash widget, and InitOkButtons lists that widget and the map entries,
	/// so both must follow InitMaps and InitUserCashInfoGUI. The tutorial line dereferences the
	/// desert entry directly, so the map list must already contain one.
	/// </summary>
	public void Init()
	{
		// labels
		InitLabels();
		
		// buttons
		InitButtons();
		
		// maps
		InitMaps();
		
		// user cash
		InitUserCashInfoGUI();
		
		// position this
		PositionThis();
		
		// black gui behind
		BlackGUIBehind();
		
		// ok buttons
		InitOkButtons();
		InitBackButton(OnBack);
		
		// tutorial
		TutorialSystem.Show(Tutorial.eID.select_desert, this, new List<GameObject>(){GetMapItemGUI(Map.eMapId.desert).GetTutorialGameObject()}, true);
	}
	
	private void InitLabels()
	{
		// border
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		
		// text
		btn_back.spriteText.SetText(Localization.Localize("BUTTON_garage"));
		lbl_title.SetText(Smile.FONT_COLOR_MENU_TITLE + Localization.Localize("MAPGUI_title").ToUpper());
	}
	
	private void InitButtons()
	{
		btn_back.AddInputDelegate(OnBtn_Back_Input);
	}
	
	private void InitOkButtons()
	{
		btn_back.OnPressInput = OnBack;
		
		// The list order fixes the indices: back button 0, the cash widget's purchase button 1 (a
		// null slot when there is no widget), and map entries from 2 on. A negative stored
		// selection falls back to 2, the first map; with three maps the list is back, purchase,
		// map1, map2, map3, and map1 gets focus.
		List<UIButton> okButtons = new List<UIButton>(){btn_back, (userCashInfoGUI != null ? userCashInfoGUI.btn_iap : null)};
		foreach(MapItemGUI mapItemGUI in mapItemGUIs)
		{
			okButtons.Add(mapItemGUI.btn_bgr);
		}
		InitOkButtons(okButtons, _selectedOkButton >= 0 ? _selectedOkButton : 2);
	}
	
	private void InitMaps()
	{
		// Clearing first lets Init run again without doubling the entries.
		scr_list.ClearList(true);
		
		mapItemGUIs.Clear();
		
		foreach(Map map in Map.Maps)
		{
			if (map == null)
				continue;
			
			MapItemGUI mapItemGUIPrefab = GetMapItemGUIPrefab(map.MapId);
			
			if (mapItemGUIPrefab == null)
				continue;
			
			MapItemGUI mapItemGUI = Instantiate(mapItemGUIPrefab) as MapItemGUI;
			
			mapItemGUI.Init();
			
			scr_list.AddItem(mapItemGUI.GetComponent<UIListItemContainer>());
			
			mapItemGUIs.Add(mapItemGUI);
		}
	}
	
	/// <summary>
	/// Returns the first prefab whose MapId matches, or null, which InitMaps treats as "leave this
	/// map out of the list".
	/// </summary>
	private MapItemGUI GetMapItemGUIPrefab(Map.eMapId mapId)
	{
		foreach(MapItemGUI mapItemGUI in p_mapItemGUIs)
		{
			if (mapItemGUI != null && mapItemGUI.MapId == mapId)
			{
				return mapItemGUI;
			}
		}
		return null;
	}
	
	private MapItemGUI GetMapItemGUI(Map.eMapId mapId)
	{
		foreach(MapItemGUI mapItemGUI in mapItemGUIs)
		{
			if (mapItemGUI != null && mapItemGUI.MapId == mapId)
			{
				return mapItemGUI;
			}
		}
		return null;
	}
	
	public void Refresh()
	{
		foreach(MapItemGUI mapItemGUI in mapItemGUIs)
		{
			if (mapItemGUI != null)
			{
				mapItemGUI.Refresh();
			}
		}
	}
	
	// UserCashInfoGUI
	private void InitUserCashInfoGUI()
	{
		// A second Init replaces the widget of the first.
		if (userCashInfoGUI != null)
			Destroy(userCashInfoGUI.gameObject);
		userCashInfoGUI = Instantiate(userCashInfoGUIPrefab) as UserCashInfoGUI;
		userCashInfoGUI.transform.parent = this.transform;
		userCashInfoGUI.transform.localPosition = new Vector3(450f, 320f, -1f);
		userCashInfoGUI.Init();
	}
	
	public void RefreshUserCashInfoGUI()
	{
		if (userCashInfoGUI != null)
		{
			userCashInfoGUI.Refresh();
		}
	}
	
	public UserCashInfoGUI GetUserCashInfoGUI()
	{
		return userCashInfoGUI;
	}
	
	private void InitKosz()
	{
		PackedSprite g = Instantiate(ps_koszPrefab) as PackedSprite;
		g.transform.parent = this.transform;
		g.transform.localPosition = new Vector3(0f, 0f, -2f);
		g.SetSize(GfxSettings.Instance().GetScreenWidth() + 2f, GfxSettings.Instance().GetScreenHeight() + 2f);
	}
	
	private void PositionThis()
	{
		float w = GfxSettings.Instance().GetScreenWidth() / 2f;
		float h = GfxSettings.Instance().GetScreenHeight() / 2f;
		
		// Positions are offsets from the screen centre by half the screen size each way; with a
		// width of 1024 the back button lands at x = -512 + 195 = -317. The cash widget line
		// overrides the position set in InitUserCashInfoGUI.
		btn_back.transform.localPosition = new Vector3(-w + 195f, -h + 70f, -1f);
		lbl_title.transform.localPosition = new Vector3(-w + 50f, h - 50f, -5f);
		userCashInfoGUI.transform.localPosition = new Vector3(w - 180f, h - 50f, -1f);
	}
	
	// input
	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				// release disabled
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				
				OnBack();
				break;
		}
	}
	
	private void OnBack()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		
		// The popup is closed before the garage screen is rebuilt, and false is passed on to
		// GarageGUI.Init as its animateCam argument.
		CGame.popupLayer.CloseMapGUI();
		
		// last menu shown garage gui
		CGame.menuLayer.ShowGarageGUI(false);
	}
}
