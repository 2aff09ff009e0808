using UnityEngine;

/// <summary>
/// Bar showing the player's cash, with a button that opens the in-app purchase screen.
/// </summary>
public class UserCashInfoGUI : MonoBehaviour
{
	public UIButton btn_iap;
	public UIButton btn_freecash;
	public UIButton btn_cash_icon;
	public SpriteText lbl_usercash;
	
	public void Init()
	{
		InitLabels();
		InitButtons();
	}
	
	private void InitButtons()
	{
		btn_iap.AddInputDelegate(OnBtn_IAP_Input);
		btn_freecash.AddInputDelegate(OnBtn_FreeCash_Input);
		
		// OnPressInput lets the OK-button navigation trigger the same action as a tap.
		btn_iap.OnPressInput = OnIap;
	}
	
	private void InitLabels()
	{
		lbl_usercash.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_usercash.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + "" + Util.FormatCash(CGame.Instance.player.Cash));
	}
	
	// Frissíti a pénz mennyiséget (felirat) a kijelzőn.
	public void Refresh()
	{
		InitLabels();
	}
	
	// Az IAP gombot ki kell tudni kapcsolni egyes helyeken (ahol nem létezhet) Game scene-ben.
	// Az IAP-nak ugye nem kell ott léteznie, mint FreeCash gomb (ez bármikor működöképes).
	public void HideIAPButton()
	{
		btn_iap.gameObject.SetActive(false);
	}
	
	private void OnBtn_IAP_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.RELEASE:
		case POINTER_INFO.INPUT_EVENT.TAP:

			// Unlike the other handlers here, this checks the button's own IsReleaseEnabled
			// instead of CGame.IsInputReleaseEnabled.
			if (!( (UIButton) ptr.targetObj).IsReleaseEnabled)
				return;

			OnIap();
			break;
		}
	}
	
	private void OnIap()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.ShowIAPScreenGUI();
	}
	
	/// <summary>
	/// Taps and releases on the free-cash button are caught, but nothing is done with them.
	/// </summary>
	private void OnBtn_FreeCash_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt) {
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			
			break;
		}
	}
}
