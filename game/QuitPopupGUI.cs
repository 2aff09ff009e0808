/// <summary>
/// Shows a localized yes/no popup that asks before exiting the application. Init sets up input
/// delegates and labels, darkens the GUI behind, plays a sound, and starts a coroutine on CGame
/// that animates the background and registers press handlers and the back button. Both the
/// tap/release delegates and the press handlers lead to OnOK, which closes the popup and quits, or
/// to OnCancel, which only closes it.
/// </summary>
public class QuitPopupGUI : GUIPopup
{
	public PackedSprite ps_bgr;

	public UIButton btn_ok;

	public UIButton btn_cancel;

	public SpriteText lbl_text;

	public void Init()
	{
		InitButtons();
		InitLabels();
		BlackGUIBehind();
		CGame.Instance.StartCoroutine(PlayShowAnim());
		SoundManager.Instance.playShowMetalPopupSound();
	}

	private System.Collections.IEnumerator PlayShowAnim()
	{
		// Waits 0.02 seconds, so the animation and the press and back-button handlers are set up
		// after Init returns, not during it.
		yield return new UnityEngine.WaitForSeconds(0.02f);
		ps_bgr.animation.Play("Remeges");
		InitOkButtons();
		InitBackButton(OnCancel);
		yield return 0;
	}

	private void InitButtons()
	{
		btn_ok.AddInputDelegate(OnBtn_Ok_Input);
		btn_cancel.AddInputDelegate(OnBtn_Cancel_Input);
	}

	private void InitLabels()
	{
		btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		btn_ok.spriteText.SetText(Localization.Localize("BUTTON_yes"));
		btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_no"));
		lbl_text.SetText(Localization.Localize("QUITPOPUP_title").ToUpper());
	}

	private void InitOkButtons()
	{
		btn_ok.OnPressInput = OnOK;
		btn_cancel.OnPressInput = OnCancel;
		System.Collections.Generic.List<UIButton> buttons = new System.Collections.Generic.List<UIButton> { btn_ok, btn_cancel };
		// A negative _selectedOkButton, such as -1, falls back to index 0, which selects btn_ok.
		InitOkButtons(buttons, (_selectedOkButton >= 0) ? _selectedOkButton : 0);
	}

	private void OnBtn_Ok_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			// Release and tap events act only when CGame.IsInputReleaseEnabled allows the target
			// object; all other events are ignored.
			if (CGame.IsInputReleaseEnabled(ptr.targetObj))
			{
				OnOK();
			}
			break;
		}
	}

	private void OnOK()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// The popup is closed before Application.Quit is requested.
		CGame.popupLayer.CloseQuitPopupGUI();
		UnityEngine.Application.Quit();
	}

	private void OnBtn_Cancel_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:
			if (CGame.IsInputReleaseEnabled(ptr.targetObj))
			{
				OnCancel();
			}
			break;
		}
	}

	private void OnCancel()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseQuitPopupGUI();
	}
}
