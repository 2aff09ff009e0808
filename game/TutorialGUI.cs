/*
 * Shows a modal in-game tutorial card. Init pauses the game with timeScale 0, silences vehicle
 * sounds, sets the text, and places the card and pointer arrows according to the tutorial id.
 * Update animates the arrows through sAnimObject using real time, because scaled time is frozen
 * while the card is open. OnContinue marks that tutorial as seen on the player, restores sounds,
 * closes the popup and sets timeScale back to 1.
 */
using UnityEngine;
using System.Collections.Generic;
using Priririo.EZGUIExtension;
using P31RestKit;

public class TutorialGUI : GUIPopup
{
	public GameObject ps_bgr;
	public SpriteText lbl_title;
	public SpriteText lbl_text;
	public UIButton btn_continue;
	public GameObject p_TutorialArrow;

	/// <summary>
	/// Bobs one arrow back and forth, 20 units each side of its starting position, on the y axis
	/// when up is true and on the x axis otherwise.
	/// </summary>
	public class sAnimObject
	{
		public GameObject obj;
		public Vector3 originalLocalPos;
		public bool up;
		public int sign;
		public float deltaTime;
		public float lastTime;

		public sAnimObject(GameObject _obj, Vector3 _origLocalPos, bool _up, int _sign)
		{
			obj = _obj;
			originalLocalPos = _origLocalPos;
			up = _up;
			sign = _sign;
			deltaTime = 0f;
			lastTime = 0f;
		}

		public void AnimateObject()
		{
			// An object whose recorded position is exactly Vector3.zero is never moved.
			if(originalLocalPos != Vector3.zero)
			{
				// The first call only records the current time, so the first step has zero length.
				if(lastTime == 0f)
				{
					lastTime = Time.realtimeSinceStartup;
				}

				// Advances 2 units per real second, so each sweep takes 0.5 s. For example, with
				// up, sign 1 and original y 100, the arrow moves from y 120 to 80, then the sign
				// flips and it moves from 80 back to 120.
				deltaTime += (Time.realtimeSinceStartup - lastTime) * 2;
				if( deltaTime >= 1f)
				{
					deltaTime = 1f;
				}
				obj.transform.localPosition = Vector3.Lerp(originalLocalPos + new Vector3(up ? 0 : sign * 20, up ? sign * 20 : 0f, 0f),
				                                           originalLocalPos + new Vector3(up ? 0 : -sign * 20, up ? -sign * 20 : 0f, 0f),
				                                           deltaTime);
				if(deltaTime == 1f)
				{
					deltaTime = 0f;
					sign = -sign;
				}
				lastTime = Time.realtimeSinceStartup;
			}
		}
	}
	
	private Tutorial.eIngameID _index;

	private List<sAnimObject> animObjects = new List<sAnimObject>();

	public void Init(Tutorial.eIngameID index, string title, string text)
	{
		VehicleSound.PauseAll(true);
		SoundManager.Instance.MuteCarSkidding(true);
		SoundManager.Instance.stopSound(SoundManager.eSounds.Ingame_Combo_Alert);

		lbl_text.borderColor = Smile.FONT_BORDER_COLOR;
		lbl_title.borderColor = Smile.FONT_BORDER_COLOR;
		btn_continue.spriteText.borderColor = Smile.FONT_BORDER_COLOR;

		// Pauses scaled time; OnContinue restores it.
		Time.timeScale = 0f;
		_index = index;
		lbl_title.SetText(title);
		// Text longer than 50 characters uses size 40; otherwise size 50.
		if(text.Length > 50)
		{
			lbl_text.SetCharacterSize(40f);
		}
		else
		{
			lbl_text.SetCharacterSize(50f);
		}
		lbl_text.SetText(Smile.FONT_COLOR_RESULTS_YELLOW + text.ToUpper());
		btn_continue.AddInputDelegate(this.OnBtn_Continue_Input);
		btn_continue.spriteText.SetText(Localization.Localize("BUTTON_continue"));
		InitComponents();

		BlackGUIBehind();
		this.InitOkButtons();
		this.InitBackButton(this.OnContinue);
	}

	private void InitComponents()
	{
		float xPos = GfxSettings.Instance().GetScreenWidth() / 2f;

		// Parallel lists with one entry per arrow. The jumper and start tutorials add none, so
		// they show no arrows.
		List<Vector3> positions = new List<Vector3>();
		List<Vector3> eulerAngles = new List<Vector3>();
		List<Vector3> scale = new List<Vector3>();
		List<bool> upDown = new List<bool>();
		List<int> sign = new List<int>();	

		switch(_index)
		{
		case Tutorial.eIngameID.beast:
			ps_bgr.transform.localPosition = new Vector3(0f, 50f, -1f);
			
			Vector3 bpos = CGame.menuLayer.hud.GetBeastPosition();
			positions.Add( new Vector3(bpos.x, bpos.y + 100f, -1f));
			eulerAngles.Add(new Vector3(0f, 0f, 0f));
			scale.Add(new Vector3(-1f, 1f, 1f));
			upDown.Add(true);
			sign.Add(1);
			break;
		case Tutorial.eIngameID.combo:
			ps_bgr.transform.localPosition = new Vector3(0f, -50f, -1f);
			
			Vector3 cpos = CGame.menuLayer.hud.GetComboPosition();
			// Places the arrow 200 units left of and 30 below the combo indicator, rotated 90°, so
			// it bobs horizontally.
			positions.Add( new Vector3(cpos.x - 200, cpos.y - 30f, -1f));
			eulerAngles.Add(new Vector3(0f, 0f, 90f));
			scale.Add(new Vector3(-1f, 1f, 1f));
			upDown.Add(false);
			sign.Add(1);
			break;
		case Tutorial.eIngameID.crash:
			ps_bgr.transform.localPosition = new Vector3(0f, 120f, -1f);
			
			Vector3 apos = CGame.menuLayer.hud.GetArmorPosition();
			positions.Add( new Vector3(apos.x, apos.y + 200f, -1f));
			eulerAngles.Add( new Vector3(0f, 0f, 0f));
			scale.Add(new Vector3(1f, 1f, 1f));
			upDown.Add(true);
			sign.Add(1);
			break;
		case Tutorial.eIngameID.jumper:
			ps_bgr.transform.localPosition = new Vector3(0f, 140f, -1f);
			break;
		case Tutorial.eIngameID.start:
			ps_bgr.transform.localPosition = new Vector3(0f, 100f, -1f);
			break;
		case Tutorial.eIngameID.steering:
			ps_bgr.transform.localPosition = new Vector3(0f, 150f, -1f);
			
			// Two arrows sit 200 units in from each screen edge. Opposite signs make them move in
			// mirror image, and the x scale of -1 flips the right arrow's sprite.
			Vector3 leftSide = new Vector3(-xPos + 200, -150f, -1f);
			positions.Add( new Vector3(leftSide.x, leftSide.y, -1f));
			eulerAngles.Add( new Vector3(0f, 0f, -90f));
			scale.Add(new Vector3(1f, 1f, 1f));
			upDown.Add(false);
			sign.Add(1);
			
			Vector3 rightSide = new Vector3(xPos - 200, -150f, -1f);
			positions.Add( new Vector3(rightSide.x, rightSide.y, -1f));
			eulerAngles.Add( new Vector3(0f, 0f, 90f));
			scale.Add(new Vector3(-1f, 1f, 1f));
			upDown.Add(false);
			sign.Add(-1);
			break;
		}

		int count = positions.Count;
		for(int i = 0; i < count; i++)
		{
			GameObject tut_arrow = Instantiate(p_TutorialArrow) as GameObject;
			tut_arrow.transform.parent = transform;
			tut_arrow.transform.localPosition = positions[i];
			tut_arrow.transform.localRotation = Quaternion.Euler(eulerAngles[i]);
			tut_arrow.transform.localScale = scale[i];
			animObjects.Add(new sAnimObject(tut_arrow, tut_arrow.transform.localPosition, upDown[i], sign[i]));
		}
	}

	private void InitOkButtons()
	{
		this.btn_continue.OnPressInput = this.OnContinue;

		var okButtons = new List<UIButton>() { this.btn_continue };

		// The only button takes index 0 by default.
		this.InitOkButtons(okButtons, this._selectedOkButton >= 0 ? this._selectedOkButton : 0);
	}

	void Update()
	{
		for(int i = 0; i < animObjects.Count; i++)
		{
			animObjects[i].AnimateObject();
		}
	}

	private void OnBtn_Continue_Input(ref POINTER_INFO ptr)
	{
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.RELEASE :
			case POINTER_INFO.INPUT_EVENT.TAP :
				this.OnContinue();
				break;
		}
	}

	/// <summary>
	/// Sets the player's seen flag for this tutorial id. Time is resumed last, after the popup is
	/// closed.
	/// </summary>
	private void OnContinue()
	{
		switch(_index)
		{
			case Tutorial.eIngameID.start:
				CGame.Instance.player.IngameTutorialStart = true;
				break;
			case Tutorial.eIngameID.crash:
				CGame.Instance.player.IngameTutorialCrash = true;
				break;
			case Tutorial.eIngameID.combo:
				CGame.Instance.player.IngameTutorialCombo = true;
				break;
			case Tutorial.eIngameID.jumper:
				CGame.Instance.player.IngameTutorialJumper = true;
				break;
			case Tutorial.eIngameID.steering:
				CGame.Instance.player.IngameTutorialSteering = true;
				break;
			case Tutorial.eIngameID.beast:
				CGame.Instance.player.IngameTutorialBeastMode = true;
				break;
		}
		VehicleSound.PauseAll(false);
		SoundManager.Instance.MuteCarSkidding(false);
		SoundManager.Instance.PlayMenuButtonSound();
		CGame.popupLayer.CloseTutorialGUI();
		Time.timeScale = 1f;
	}
}
