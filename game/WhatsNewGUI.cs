/*
 * Shows a popup that lists "what's new" strings in a scroll list and has a single OK button. Init
 * stores the list, then fills the scroll list with one WhatsNewItemGUI per string. Tapping OK or
 * using the back action closes the popup through popupLayer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WhatsNewGUI : GUIPopup
{
	public UIButton btn_ok;
	public SpriteText lbl_title;
	
	private List<WhatsNewItemGUI> whatsNewItemGUIs = new List<WhatsNewItemGUI>();
	private List<string> _strings = new List<string>();
	
	public UIScrollList scr_list;
	public WhatsNewItemGUI p_WhatsNewItemGUI;
	
	public void Init(List<string> strings)
	{
		_strings = strings;
		
		InitLabels();
		InitButtons();
		// The coroutine yields only after its loop, so every item is added during this call.
		StartCoroutine(InitScrollList());
		BlackGUIBehind();
		
		InitOkButtons();		
		InitBackButton(() => OnOk());
	}
	
	private void InitLabels()
	{
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
		
		lbl_title.SetText(Localization.Localize("WHATSNEW_title"));			
	}
	
	private void InitButtons()
	{
		btn_ok.AddInputDelegate(OnBtn_OK_Input);
	}
	
	private void InitOkButtons()
	{
		btn_ok.OnPressInput = OnOk;
		
		List<UIButton> okButtons = new List<UIButton>()
	    {
			btn_ok
	    };
	    
		InitOkButtons(okButtons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}
	
	private IEnumerator InitScrollList()
	{
		scr_list.ClearList(true);
		
		int idx = 0;
		
		for (int i = 0; i < _strings.Count; i++)
		{
			WhatsNewItemGUI wnig = Instantiate(p_WhatsNewItemGUI) as WhatsNewItemGUI;
			
			// Strings longer than one character get consecutive numbers, and empty or
			// one-character strings get 0 and stay unnumbered. For example, ["Cars", "", "Maps"]
			// gives 1, 0, 2.
			if (_strings[i].Length > 1)
			{
				idx++;
				wnig.Init(idx, _strings[i]); 
			}
			else
			{
				wnig.Init(0, _strings[i]); 
			}
	
			// Each item is added through its UIListItemContainer component, so the item prefab
			// must have one.
			scr_list.AddItem(wnig.GetComponent<UIListItemContainer>());
		}
				
		yield return 0;
	}
	
	private void OnBtn_OK_Input(ref POINTER_INFO ptr)
	{
		switch(ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
				    return;
				OnOk();
				break;
		}
	}
	
	private void OnOk()
	{
		CGame.popupLayer.CloseWhatsNewGUI();
	}
}
