/*
 * Shows the player's current energy and the time to the next recharge, and opens the go-premium
 * offer when the panel or its upgrade button is pressed. Init must run first: it styles the
 * labels, wires both buttons and hides the whole panel when the game has no energy system. Update
 * then polls the player every frame and rewrites a label only when its shown value changes, and
 * replays the csillanas animation about every five seconds.
 */
using UnityEngine;

public class EnergiePanelGUI : MonoBehaviour
{
	public UIButton btn_bgr;
	public UIButton btn_upgrade;
	public SpriteText lbl_energie_val;
	public SpriteText lbl_energie_next;
	public PackedSprite ps_csillanas;
	private bool _needUpgradeButton;
	private float time_csillanas;
	private int actRechargeTime;
	/// <summary>
	/// -1 marks that nothing has been shown yet, so the first Update writes the label for any
	/// non-negative energy.
	/// </summary>
	private int energyVal = -1;
	/// <summary>
	/// Set back to -1 while energy is full, so the countdown is written again as soon as energy
	/// drops, even if its seconds match the last shown value.
	/// </summary>
	private int _lastRechargeTime = -1;

	public void Init(bool needUpgradeButton)
	{
		_needUpgradeButton = needUpgradeButton;
		InitLabels();
		InitButtons();
		Refresh();
	}

	private void Update()
	{
		if (energyVal != CGame.Instance.player.GetEnergy())
		{
			lbl_energie_val.SetText(string.Empty + CGame.Instance.player.GetEnergy());
			energyVal = CGame.Instance.player.GetEnergy();
		}
		if (energyVal == CGame.Instance.player.GetMaxEnergy())
		{
			lbl_energie_next.SetText(string.Empty + Localization.Localize("ENERGIEPANEL_full"));
			_lastRechargeTime = -1;
		}
		else
		{
			// Cast to whole seconds, so the label changes at most once per second: 59.8 and 59.2
			// both show 59.
			actRechargeTime = (int)CGame.Instance.player.GetRechargeCountdown();
			if (_lastRechargeTime != actRechargeTime)
			{
				_lastRechargeTime = actRechargeTime;
				lbl_energie_next.SetText(string.Empty + Util.GetFormattedTime(actRechargeTime));
			}
		}
		// Frame time builds up until it reaches 5 seconds, so the interval is 5 s plus up to one
		// frame.
		if (time_csillanas >= 5f)
		{
			time_csillanas = 0f;
			ps_csillanas.PlayAnim("csillanas");
		}
		else
		{
			time_csillanas += Time.deltaTime;
		}
	}

	private void InitLabels()
	{
		lbl_energie_next.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_energie_val.borderColor = Smile.FONT_BORDER_COLOR;
		btn_upgrade.spriteText.borderColor = Smile.FONT_BORDER_COLOR;
		btn_upgrade.spriteText.SetText(Localization.Localize("BUTTON_remove_keys"));
	}

	private void InitButtons()
	{
		btn_upgrade.AddInputDelegate(OnBtn_Upgrade_Input);
		btn_bgr.AddInputDelegate(OnBtn_Upgrade_Input);
		btn_bgr.OnPressInput = OnUpgrade;
		btn_upgrade.gameObject.SetActive(_needUpgradeButton);
	}

	public void Refresh()
	{
		gameObject.SetActive(CGame.HasEnergySystem);
	}

	private void OnBtn_Upgrade_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP:
		case POINTER_INFO.INPUT_EVENT.RELEASE:
			if (!CGame.IsInputReleaseEnabled(ptr.targetObj))
			{
				break;
			}
			OnUpgrade();
			break;
		}
	}

	private void OnUpgrade()
	{
		SoundManager.Instance.PlayMenuButtonSound();
		// Players who already own the premium purchase only hear the click.
		if (!CGame.Instance.player.Has_IAP_GoPremium)
		{
			CGame.popupLayer.ShowOfferGoPremiumGUI();
		}
	}
}
