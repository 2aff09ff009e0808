/*
 * Drives one entry of the map list. Init caches the Map for MapId and fills the labels, and
 * Refresh redraws them; a tap either starts the chosen map or asks for it to be bought. Init must
 * run before Refresh or a tap, since both read the cached map.
 */
using UnityEngine;
using System.Collections;

public class MapItemGUI : MonoBehaviour
{
	public Map.eMapId MapId;
	public SpriteText lbl_name;
	public UIButton btn_bgr;
	public SpriteText lbl_unlock_value;
	public PackedSprite ps_unlock_icon;
	public PackedSprite ps_value;
	
	public GameObject go_tutorial;
	
	private Map map;
	
	public void Init()
	{
		map = Map.GetMap(MapId);
		
		// labels
		InitLabels();
		
		// buttons
		InitButtons();
	}
	
	private void InitButtons()
	{
		btn_bgr.AddInputDelegate(OnBtn_Bgr_Input);
		
		btn_bgr.OnPressInput = OnBgr;
	}
	
	/// <summary>
	/// The price label, icon and value sprite are shown only for a locked map with a positive
	/// price; locked free maps and unlocked maps hide all three.
	/// </summary>
	private void InitLabels()
	{
		// border
		lbl_name.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_unlock_value.borderColor = Smile.FONT_BORDER_COLOR;
		
		// text
		lbl_name.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + map.Name);
		
		// unlock value
		if (!map.IsUnlocked && map.UnlockCash > 0)
		{
			lbl_unlock_value.gameObject.SetActive(true);
			lbl_unlock_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(map.UnlockCash));
			ps_unlock_icon.gameObject.SetActive(true);
			ps_value.gameObject.SetActive(true);
		}
		else
		{
			lbl_unlock_value.gameObject.SetActive(false);
			ps_unlock_icon.gameObject.SetActive(false);
			ps_value.gameObject.SetActive(false);
		}
	}
	
	public GameObject GetTutorialGameObject()
	{
		return go_tutorial;
	}
	
	public void Refresh()
	{
		InitLabels();
	}
	
	// input
	private void OnBtn_Bgr_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				OnBgr();
				break;
		}
	}
	
	private void OnBgr()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		
		// wenn freie map
		if (!map.IsUnlocked && map.UnlockCash == 0)
		{
			// A locked free map is bought first, so the IsUnlocked check below can start it on the
			// same tap.
			map.BuyMap();
		}
		
		// falls karte vorhanden
		if (map.IsUnlocked)
		{
			// MapId is stored on the player before the coroutine starts, because OnPlay reads it
			// back for ChangeScene; the coroutine runs on CGame.Instance rather than on this item.
			CGame.Instance.player.MapId = MapId;
			CGame.Instance.StartCoroutine(OnPlay());
		}
		// karte sperren
		else
		{
			map.BuyMap();
		}
	}
	
	private IEnumerator OnPlay()
	{
		TutorialSystem.Complete(Tutorial.eID.select_desert);
		
		CGame.popupLayer.CloseMapGUI();
		
		// The scene changes only after the loading screen's Init coroutine has finished.
		yield return CGame.Instance.StartCoroutine(CGame.menuLayer.ShowGameLoadingGUI());
		
		CGame.Instance.ChangeScene(CGame.Instance.player.MapId);
	}
}
