// Stand-in for EZ GUI's UIButton in the game's changed copy (CONTROL_STATE.NONE, OnPressInput,
// IsReleaseEnabled). Input arrives only through SimulateTap, the host's tap.
using System;
using UnityEngine;

public class UIButton : SpriteRoot, IUIObject
{
	// NONE is the changed copy's addition; it comes last so a new button starts NORMAL.
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED,
		NONE
	}

	public SpriteText spriteText;

	// Run by the controller's OK on the selected button (GUILayer), not by a tap.
	public Action OnPressInput;

	[SerializeField] string text = string.Empty;
	CONTROL_STATE state = CONTROL_STATE.NORMAL;
	EZInputDelegate inputDelegate;

	public CONTROL_STATE controlState
	{
		get { return state; }
	}

	public void SetControlState(CONTROL_STATE s)
	{
		state = s;
	}

	public bool controlIsEnabled
	{
		get { return state != CONTROL_STATE.DISABLED; }
		set { SetControlState(value ? CONTROL_STATE.NORMAL : CONTROL_STATE.DISABLED); }
	}

	// A tap is delivered only to an enabled control, so its TAP always counts.
	public bool IsReleaseEnabled
	{
		get { return controlIsEnabled; }
	}

	// The label shown on the button: its SpriteText's text (the font mesh's when the language
	// draws through one), or the text given when it has no SpriteText.
	public string Text
	{
		get
		{
			if (spriteText == null)
				return text;
			return spriteText.guiText != null ? spriteText.guiText.text : spriteText.Text;
		}
		set
		{
			if (spriteText != null)
				spriteText.Text = value;
			else
				text = value;
		}
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		inputDelegate -= del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		inputDelegate = del;
	}

	// One tap: PRESS then TAP to the input delegates, when the button is active, enabled and no
	// UIManager blocks input. Returns whether the tap was delivered.
	public bool SimulateTap()
	{
		if (!gameObject.activeInHierarchy || !controlIsEnabled || UIManager.IsInputBlocked)
			return false;

		POINTER_INFO ptr = new POINTER_INFO();
		ptr.targetObj = this;
		ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		OnInput(ref ptr);
		ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		OnInput(ref ptr);
		return true;
	}

	void OnInput(ref POINTER_INFO ptr)
	{
		if (inputDelegate != null)
			inputDelegate(ref ptr);
	}
}
