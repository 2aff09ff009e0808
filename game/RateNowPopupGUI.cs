/*
 * Shows a three-choice prompt (rate, later, never) with an uppercased title and description, each
 * choice tied to its own optional callback. Init stores the strings and callbacks, hooks the tap
 * handlers, fills the localized labels, darkens the GUI behind and starts the show coroutine.
 * After 0.02 s that coroutine plays the background animation, assigns the press handlers and maps
 * the back button to the later choice. Every choice plays the button sound, runs its callback if
 * one was given, and then closes this popup through the popup layer.
 */
using System.Collections;
using UnityEngine;

public class RateNowPopupGUI : GUIPopup
{
    public PackedSprite ps_bgr;
    public UIButton btn_rate;
    public UIButton btn_never;
    public UIButton btn_later;
    public SpriteText lbl_title;
    public SpriteText lbl_text;
    string _title;
    string _text;

    System.Action _onClickRate;
    System.Action _onClickNever;
    System.Action _onClickLater;

    public void Init(string title, string desc, System.Action rate, System.Action never, System.Action later)
    {
        // Both title and desc must be non-null; ToUpper on a null string throws and Init stops
        // before any buttons are wired.
        this._title = title.ToUpper();
        this._text = desc.ToUpper();
        this._onClickRate = rate;
        this._onClickNever = never;
        this._onClickLater = later;

        this.InitButtons();
        this.InitLabels();

        this.BlackGUIBehind();
        CGame.Instance.StartCoroutine(PlayShowAnim());

        SoundManager.Instance.playShowMetalPopupSound();
    }

    IEnumerator PlayShowAnim()
    {
        yield return new WaitForSeconds(0.02f);
        ps_bgr.animation.Play("Remeges");

        this.InitOkButtons();
        // Backing out counts as Later, so the later callback runs too, not just a plain close.
        this.InitBackButton(OnLater);
        yield return 0;
    }

    void InitButtons()
    {
        btn_rate.AddInputDelegate(OnBtn_Rate_Input);
        btn_never.AddInputDelegate(OnBtn_Never_Input);
        btn_later.AddInputDelegate(OnBtn_Later_Input);
    }

    void InitLabels()
    {
        this.btn_rate.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.btn_never.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.btn_later.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
        this.lbl_text.borderColor = Smile.FONT_BORDER_COLOR;

        this.btn_rate.spriteText.SetText(Localization.Localize("BUTTON_rate_it"));
        this.btn_never.spriteText.SetText(Localization.Localize("BUTTON_never"));
        this.btn_later.spriteText.SetText(Localization.Localize("BUTTON_later"));
        this.lbl_title.SetText("" + _title);
        this.lbl_text.SetText("" + _text);
    }

    void InitOkButtons()
    {
        this.btn_rate.OnPressInput = OnRate;
        this.btn_later.OnPressInput = OnLater;
        this.btn_never.OnPressInput = OnNever;

        // The list order is rate, later, never; with a negative _selectedOkButton, index 0 selects
        // the rate button.
        var buttons = new System.Collections.Generic.List<UIButton> { btn_rate, btn_later, btn_never };
        InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
    }

    void OnBtn_Rate_Input(ref POINTER_INFO ptr)
    {
        // TAP and RELEASE both reach OnRate, but only when CGame.IsInputReleaseEnabled accepts the
        // target; all other events are ignored. The later and never handlers below follow the same
        // rule.
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnRate();
                break;
        }
    }
    void OnRate()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        // The callback runs first and the close second; a null callback just closes.
        if (_onClickRate != null)
            _onClickRate();

        CGame.popupLayer.CloseRateNowPopupGUI();

    }
    void OnBtn_Later_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnLater();
                break;
        }
    }
    void OnLater()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        if (_onClickLater != null)
            _onClickLater();

        CGame.popupLayer.CloseRateNowPopupGUI();
    }
    void OnBtn_Never_Input(ref POINTER_INFO ptr)
    {
        switch (ptr.evt)
        {
            case POINTER_INFO.INPUT_EVENT.TAP:
            case POINTER_INFO.INPUT_EVENT.RELEASE:
                if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
                    return;
                this.OnNever();
                break;
        }
    }
    void OnNever()
    {
        SoundManager.Instance.PlayMenuButtonSound();

        // Never and Later differ only in which callback runs; both close the popup the same way.
        if (_onClickNever != null)
            _onClickNever();

        CGame.popupLayer.CloseRateNowPopupGUI();
    }
}
