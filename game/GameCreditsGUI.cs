/*
 * Popup that fills a scroll list with credits from GameCredits.GetGameCredits, scrolls it on its
 * own and restarts from the top after reaching the end. Init builds labels, list and layout, then
 * registers the back button as the only OK button and as the back action. LateUpdate advances a
 * stored position while no mouse button is held. When the user lets go, it takes over the list's
 * current position, so auto-scrolling resumes where a drag stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCreditsGUI : GUIPopup
{
	public UIButton btn_back;
	public UIScrollList gamecredits_scr_list;
	public GameCreditsTitle p_GameCreditsTitle;
	public GameCreditsName p_GameCreditsName;
	public GameObject p_GameCreditsStartEmpty;
	public GameObject p_GameCreditsEmpty;
	private float gamecredits_scr_list_actualpos;
	/// <summary>
	/// Content units per second; LateUpdate divides it by ContentExtents to get a step in the
	/// 0-to-1 scroll range.
	/// </summary>
	private float speed = 100f;

	public void Init()
	{
		InitLabels();
		InitButtons();
		InitScrollList();
		PositionThis();
		BlackGUIBehind();
		InitOkButtons();
		InitBackButton(OnBack);
	}

	private void LateUpdate()
	{
		if (Input.GetMouseButtonUp(0))
		{
			gamecredits_scr_list_actualpos = gamecredits_scr_list.ScrollPosition;
		}
		if (!Input.GetMouseButton(0))
		{
			gamecredits_scr_list.ScrollListTo(gamecredits_scr_list_actualpos);
			// With ContentExtents 2000 at 60 fps the step is 100 × (1/60) / 2000 ≈ 0.00083, about
			// 20 seconds for the whole list.
			gamecredits_scr_list_actualpos += Time.deltaTime * speed / gamecredits_scr_list.ContentExtents;
			// Checked after ScrollListTo, so the return to 0 shows on the next frame.
			if (gamecredits_scr_list.ScrollPosition >= 1f)
			{
				gamecredits_scr_list_actualpos = 0f;
			}
		}
	}

	private void InitLabels()
	{
		btn_back.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_back.spriteText.SetText(Localization.Localize("BUTTON_ok"));
	}

	private void InitButtons()
	{
		btn_back.AddInputDelegate(OnBtn_Back_Input);
	}

	private void InitOkButtons()
	{
		btn_back.OnPressInput = OnBack;
		List<UIButton> buttons = new List<UIButton>();
		buttons.Add(btn_back);
		// Keeps an earlier selection index; otherwise selects the only button.
		InitOkButtons(buttons, (_selectedOkButton >= 0) ? _selectedOkButton : 0);
	}

	private void InitScrollList()
	{
		if (gamecredits_scr_list != null)
		{
			// The list is cleared first, so a null credits result leaves it empty.
			gamecredits_scr_list.ClearList(true);
		}
		List<GameCredits> gameCredits = GameCredits.GetGameCredits();
		if (gameCredits == null)
		{
			return;
		}
		// Spacer items at both ends leave blank room before the first title and after the last
		// group.
		GameObject startSpacer = Object.Instantiate(p_GameCreditsStartEmpty) as GameObject;
		gamecredits_scr_list.AddItem(startSpacer.GetComponent<UIListItemContainer>());
		foreach (GameCredits credit in gameCredits)
		{
			// Null entries are skipped. Each other entry adds a title row, one row per name, then
			// a spacer.
			if (credit == null)
			{
				continue;
			}
			GameCreditsTitle gameCreditsTitle = Object.Instantiate(p_GameCreditsTitle) as GameCreditsTitle;
			gameCreditsTitle.Init(credit.Title);
			gamecredits_scr_list.AddItem(gameCreditsTitle.GetComponent<UIListItemContainer>());
			if (credit.Names != null)
			{
				foreach (string name in credit.Names)
				{
					GameCreditsName gameCreditsName = Object.Instantiate(p_GameCreditsName) as GameCreditsName;
					gameCreditsName.Init(name);
					gamecredits_scr_list.AddItem(gameCreditsName.GetComponent<UIListItemContainer>());
				}
			}
			GameObject spacer = Object.Instantiate(p_GameCreditsEmpty) as GameObject;
			gamecredits_scr_list.AddItem(spacer.GetComponent<UIListItemContainer>());
		}
		GameObject endSpacer = Object.Instantiate(p_GameCreditsStartEmpty) as GameObject;
		gamecredits_scr_list.AddItem(endSpacer.GetComponent<UIListItemContainer>());
	}

	private void PositionThis()
	{
		float halfWidth = GfxSettings.Instance().GetScreenWidth() / 2f;
		float halfHeight = GfxSettings.Instance().GetScreenHeight() / 2f;
		// Puts the back button 150 in from the right edge and 70 up from the bottom.
		btn_back.transform.localPosition = new Vector3(halfWidth - 150f, -halfHeight + 70f, -5f);
	}

	private void OnBtn_Back_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			{
				break;
			}
			OnBack();
			break;
		}
	}

	private void OnBack()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseGameCreditsGUI();
	}
}
