/*
 * Popup that refills the player's energy, either for free, through a video ad, or for coins. Init
 * fills the labels and attaches pointer delegates, then starts a short coroutine that plays the
 * show animation and afterwards wires the OK-button selection and back button. Update rewrites the
 * countdown label every frame. The player's IsFreeEnergieRefillUsed flag decides both the layout
 * in InitLabels and what the free button does in OnFreeCoin.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EnergieBuyGUI : GUIPopup {
	public PackedSprite ps_bgr;
	public UIButton btn_free;
	public UIButton btn_buy_coin;
	public UIButton btn_cancel;
	public SpriteText lbl_text;
	public SpriteText lbl_time;
	public SpriteText lbl_free;
	public SpriteText lbl_coin_value;

	public void Init() {
		InitLabels();
		InitButtons();
		BlackGUIBehind();

		CGame.Instance.StartCoroutine(PlayShowAnim());
	}

	private void Update() {
		// Shows the countdown whenever energy differs from the maximum; the int cast truncates, so
		// 59.7 seconds displays as 59.
		if (CGame.Instance.player.GetEnergy() != CGame.Instance.player.GetMaxEnergy()) {
			lbl_time.SetText(String.Format(Localization.Localize("ENERGIEBUY_nextlife"), Util.GetFormattedTime((int)CGame.Instance.player.GetRechargeCountdown())));
		}
		else {
			lbl_time.SetText(Localization.Localize("ENERGIEBUY_full"));
		}
	}

	private IEnumerator PlayShowAnim() {
		yield return new WaitForSeconds(0.02f);

		ps_bgr.animation.Play("Remeges");
		SoundManager.Instance.playShowMetalPopupSound();

		InitOkButtons();
		InitBackButton(OnClose);
	}

	private void InitLabels() {
		btn_cancel.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_buy_coin.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_coin_value.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_free.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_time.borderColor = Smile.FONT_BORDER_COLOR;

		btn_cancel.spriteText.SetText(Localization.Localize("BUTTON_cancel"));
		btn_buy_coin.spriteText.SetText(Localization.Localize("BUTTON_buy"));
		lbl_coin_value.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + string.Empty + Util.FormatCash(Player.GetRefillCoinValue()));
		lbl_free.SetText(Localization.Localize("ENERGIEBUY_free").ToUpper());

		// Once the free refill is spent, all three buttons show and the free button moves left to
		// x = -47 beside the others. Before that, only the free button shows, centred at x = 0,
		// under a smaller title font.
		if (CGame.Instance.player.IsFreeEnergieRefillUsed) {
			lbl_text.SetCharacterSize(40);
			lbl_text.SetText(Localization.Localize("ENERGIEBUY_title").ToUpper());

			btn_cancel.gameObject.SetActive(true);
			btn_buy_coin.gameObject.SetActive(true);
			btn_free.gameObject.SetActive(true);
			btn_free.transform.localPosition = new Vector3(-47, -140, -1);
		}
		else {
			lbl_text.SetCharacterSize(35);
			lbl_text.SetText(Localization.Localize("ENERGIEBUY_title_free").ToUpper());

			btn_cancel.gameObject.SetActive(false);
			btn_buy_coin.gameObject.SetActive(false);
			btn_free.gameObject.SetActive(true);
			btn_free.transform.localPosition = new Vector3(0, -140, -1);
		}
	}

	private void InitButtons() {
		btn_free.AddInputDelegate(OnBtn_Free_Input);
		btn_buy_coin.AddInputDelegate(OnBtn_BuyCoin_Input);
		btn_cancel.AddInputDelegate(OnBtn_Close_Input);
	}

	private void InitOkButtons() {
		btn_free.OnPressInput = OnFreeCoin;
		btn_buy_coin.OnPressInput = OnBuyCoin;
		btn_cancel.OnPressInput = OnClose;

		// List order fixes the selection index: 0 is free, 1 is buy, 2 is cancel. A negative
		// stored selection falls back to 0.
		List<UIButton> buttons = new List<UIButton>(){
			btn_free,
			btn_buy_coin,
			btn_cancel
		};

		InitOkButtons(buttons, _selectedOkButton >= 0 ? _selectedOkButton : 0);
	}

	private void OnBtn_BuyCoin_Input(ref POINTER_INFO ptr) {
		switch (ptr.evt) {
			// Both tap and release trigger the purchase, but only when the game allows release
			// input on the touched object.
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				OnBuyCoin();
				break;
		}
	}

	private void OnBuyCoin() {
		SoundManager.Instance.PlayMenuButtonSound();
		// A balance exactly equal to the refill price passes and leaves zero coins. Any shortfall
		// opens the not-enough-money popup instead and leaves this popup open.
		if (CGame.Instance.player.Cash >= Player.GetRefillCoinValue()) {
			CGame.Instance.player.Cash -= Player.GetRefillCoinValue();
			CGame.Instance.player.FullRechargeEnergy();
			CGame.popupLayer.CloseEnergieBuyGUI();
		}
		else {
			CGame.popupLayer.ShowNotEnoughMoneyGUI();
		}
	}

	private void OnBtn_Free_Input(ref POINTER_INFO ptr) {
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				OnFreeCoin();
				break;
		}
	}

	private void OnFreeCoin() {
		// The first press consumes the free refill. Later presses go to a video ad, checked first
		// for connectivity and then for ad availability. Each failure shows an info popup and
		// keeps this popup open.
		if (!CGame.Instance.player.IsFreeEnergieRefillUsed) {
			SoundManager.Instance.PlayMenuButtonSound();
			CGame.Instance.player.IsFreeEnergieRefillUsed = true;
			CGame.Instance.player.FullRechargeEnergy();
			CGame.popupLayer.CloseEnergieBuyGUI();
		}
		else {
			if (Application.internetReachability == NetworkReachability.NotReachable) {
				CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_internet"));
			}
			else {
				if (!PluginManager.ads.IsVideoAdAvailable()) {
					CGame.popupLayer.ShowInfoPopupGUI(Localization.Localize("POPUP_no_videoads"));
				}
				else {
					// The popup closes and the video state is set before the ad starts; no energy
					// is granted in this method.
					CGame.popupLayer.CloseEnergieBuyGUI ();
					CGame.LastVideoState = 1;
					PluginManager.ads.ShowVideoAd();
				}
			}
		}
	}

	private void OnBtn_Close_Input(ref POINTER_INFO ptr) {
		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
				if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
					return;
				OnClose();
				break;
		}
	}

	private void OnClose() {
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseEnergieBuyGUI();
	}
}
