/*
 * Shows a modal confirmation popup with OK and Cancel buttons and an uppercased message. Init
 * hooks the tap handlers, fills the labels, darkens the GUI behind and starts a short show
 * coroutine. After a 0.02 s wait, that coroutine plays the background animation and only then
 * assigns the press handlers and the back-button action. OK runs the stored callback and then
 * closes the popup through the popup layer. Cancel and the back button just close it.
 */
using System.Collections;
using UnityEngine;

public class PopupOkCancelGUI : GUIPopup
{
    public PackedSprite ps_bgr;
    public UIButton btn_ok;
    public UIButton btn_cancel;
    public SpriteText lbl_text;
    string _text;

    System.Action _onClick;

    public void Init(string text, System.Action onClick)
    {
        // text must not be null, since ToUpper is called on it directly and Init would stop before
        // any wiring.
        this._text = text.ToUpper();
        this._onClick = onClick;

        this.InitButtons();
        this.InitLabels();

        this.BlackGUIBehind();
        // The coroutine is hosted by CGame.Instance rather than by this popup, so it is tied to
        // that object's lifetime.
        CGame.Instance.StartCoroutine(PlayShowAnim());

        SoundManager.Instance.playShowMetalPopupSound();
    }

    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        ps_bgr.animation.Play("Remeges");

        this.InitOkButtons();
        this.InitBackButton(OnCancel);
        yield return 0;
    }

    void InitButtons()
    {
        btn_ok.AddInputDelegate(OnBtn_Ok_Input);
        btn_cancel.AddInputDelegate(OnBtn_Cancel_Input);
    }

    void InitLabels()
    {
        this.btn_ok.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_text.borderColor = Smile.FONT_BORDER_COLOR;

        this.btn_ok.spriteText.SetText(Localization.Localize("BUTTON_ok"));
        this.btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_cancel"));
        this.lbl_text.SetText("" + _text);
    }

    void InitOkButtons()
    {
        this.btn_ok.OnPressInput = OnOk;
        this.btn_cancel.OnPressInput = OnCancel;
        var buttons = new System.Collections.Generic.List<UIButton> { btn_ok, btn_cancel };
        // A negative _selectedOkButton falls back to index 0, which in this list is btn_ok.
        InitOkButtons(buttons, _selectedOkButton >=0 ? _selectedOkButton : 0);
    }
    void OnBtn_Ok_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;

                this.OnOk();
                break;
        }
    }
    void OnOk()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        // The callback runs before the close; with a null callback OK only plays the sound and
        // closes, the same as Cancel.
        if (_onClick != null)
            _onClick();

        CGame.popupLayer.ClosePopupOkCancelGUI();
    }

    void OnBtn_Cancel_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;

                this.OnCancel();
                break;
        }
    }
    void OnCancel()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        CGame.popupLayer.ClosePopupOkCancelGUI();
    }
}
