/*
 * Base class for GUI screens that handles gamepad input: a back action, a pause action and a ring
 * of OK buttons that left and right inputs cycle through. Each layer adds itself to the static
 * layers list on Start and subscribes to UController events. On destroy it removes both, then has
 * every remaining layer refresh its selection. Subclasses call InitOkButtons with their buttons
 * and a start index. UpdateOkButtonSelection then highlights the chosen button and attaches the
 * shared controller cursor from Storage to it. Only a layer with no popup open, or the top popup,
 * reacts to controller input.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUILayer : MonoBehaviour
{
	/// <summary>
	/// Holds every started layer that is not yet destroyed, so OnDestroy can refresh the ones that
	/// remain.
	/// </summary>
	public static List<GUILayer> layers = new List<GUILayer>();
	protected Action _onBackButton;
	protected Action _onPauseButton;
	protected bool _inputEnabled = true;
	protected List<UIButton> _okButtons = new List<UIButton>();
	protected List<UIButton> _allButtons = new List<UIButton>();
	/// <summary>
	/// -1 means no selection; the value indexes _okButtons, not _allButtons.
	/// </summary>
	protected int _selectedOkButton = -1;

	protected void InitOkButtons(List<UIButton> buttons, int selectedIndex)
	{
		// Parks the cursor under Storage at y 10000, off any button, before the list is rebuilt;
		// the same two lines recur wherever the cursor is hidden.
		Storage.Instance.go_controller_cursor.transform.parent = Storage.Instance.transform;
		Storage.Instance.go_controller_cursor.transform.position = new Vector3(0f, 10000f, 0f);
		// _allButtons keeps the full set so a controller reconnect can rebuild it. _okButtons
		// holds only the shown (active with all their parents), enabled buttons.
		_allButtons = buttons;
		_okButtons.Clear();
		foreach (UIButton button in buttons)
		{
			AddOkButton(button);
		}
		_selectedOkButton = selectedIndex;
		UpdateOkButtonSelection();
	}

	protected void UpdateOkButtonSelection()
	{
		// Without a connected controller, nothing is highlighted and the cursor stays where it is.
		if (UController.Instance == null || !UController.Instance.IsControllerConnected)
		{
			return;
		}
		// Goes on only when no popup is open or this layer is the top popup, so a covered layer
		// never moves the shared cursor.
		if (!((CGame.popupLayer.HasPopup() && this is GUIPopup && (this as GUIPopup).IsTopPopup()) || !CGame.popupLayer.HasPopup()))
		{
			return;
		}
		if (_okButtons == null)
		{
			return;
		}
		// Hook for subclasses to rebuild their buttons before the filtering below; the base
		// version does nothing.
		ReInitByController();
		// Buttons hidden (themselves or through a parent) or disabled since init are dropped. The
		// index is not clamped, so an index past the end highlights nothing.
		_okButtons.RemoveAll((UIButton btn) => !btn.gameObject.activeInHierarchy || btn.controlState == UIButton.CONTROL_STATE.NONE);
		for (int i = 0; i < _okButtons.Count; i++)
		{
			_okButtons[i].SetControlState((i == _selectedOkButton) ? UIButton.CONTROL_STATE.OVER : UIButton.CONTROL_STATE.NORMAL);
			if (_okButtons[i].GetComponent<ZButton>() != null)
			{
				_okButtons[i].GetComponent<ZButton>().SetActiveButton(i == _selectedOkButton);
			}
			if (i != _selectedOkButton)
			{
				continue;
			}
			Vector3 cursorOffset = Vector3.zero;
			Vector3 cursorRotation = Vector3.zero;
			// Places the cursor by the button's world position. Buttons at or below y 0 get it 50
			// above, turned 180 degrees, and buttons above y 0 get it 50 below with no turn. The x
			// tests never change the outcome: a button at (-200, 0) matches the first branch.
			if (_okButtons[i].transform.position.x <= 0f && _okButtons[i].transform.position.y <= 0f)
			{
				cursorOffset = new Vector3(0f, 50f, -50f);
				cursorRotation = new Vector3(0f, 0f, 180f);
			}
			else if (_okButtons[i].transform.position.x <= 0f && _okButtons[i].transform.position.y >= 0f)
			{
				cursorOffset = new Vector3(0f, -50f, -50f);
				cursorRotation = new Vector3(0f, 0f, 0f);
			}
			else if (_okButtons[i].transform.position.x >= 0f && _okButtons[i].transform.position.y <= 0f)
			{
				cursorOffset = new Vector3(0f, 50f, -50f);
				cursorRotation = new Vector3(0f, 0f, 180f);
			}
			else if (_okButtons[i].transform.position.x >= 0f && _okButtons[i].transform.position.y >= 0f)
			{
				cursorOffset = new Vector3(0f, -50f, -50f);
				cursorRotation = new Vector3(0f, 0f, 0f);
			}
			// While a tutorial is active on this layer, the cursor is parked instead of shown on
			// the selected button.
			if (!TutorialSystem.HasActiveTutorialOnGUI(this))
			{
				Storage.Instance.go_controller_cursor.transform.parent = _okButtons[i].transform;
				Storage.Instance.go_controller_cursor.transform.localPosition = cursorOffset;
				Storage.Instance.go_controller_cursor.transform.localRotation = Quaternion.Euler(cursorRotation);
			}
			else
			{
				Storage.Instance.go_controller_cursor.transform.parent = Storage.Instance.transform;
				Storage.Instance.go_controller_cursor.transform.position = new Vector3(0f, 10000f, 0f);
			}
		}
	}

	/// <summary>
	/// Reconnecting rebuilds _okButtons from _allButtons, so buttons shown again since init return;
	/// disconnecting parks the cursor and empties the list.
	/// </summary>
	private void OnControllerConnected(bool connected)
	{
		if (connected)
		{
			InitOkButtons(_allButtons, _selectedOkButton);
			return;
		}
		Storage.Instance.go_controller_cursor.transform.parent = Storage.Instance.transform;
		Storage.Instance.go_controller_cursor.transform.position = new Vector3(0f, 10000f, 0f);
		_okButtons.Clear();
		UpdateOkButtonSelection();
	}

	protected void InitBackButton(Action click)
	{
		// A null action keeps any handler set earlier.
		if (click != null)
		{
			_onBackButton = click;
		}
	}

	protected void InitPauseButton(Action click)
	{
		if (click != null)
		{
			_onPauseButton = click;
		}
	}

	protected virtual void ReInitByController()
	{
	}

	protected void Awake()
	{
		// Removing before adding keeps a single subscription if this runs more than once.
		UController.OnControllerConnected -= OnControllerConnected;
		UController.OnControllerConnected += OnControllerConnected;
	}

	protected void Start()
	{
		if (!layers.Contains(this))
		{
			layers.Add(this);
		}
		UController.OnButtonPressed -= OnControlButtonPressed;
		UController.OnButtonPressed += OnControlButtonPressed;
	}

	protected virtual void OnDestroy()
	{
		if (layers.Contains(this))
		{
			layers.Remove(this);
		}
		UController.OnButtonPressed -= OnControlButtonPressed;
		UController.OnControllerConnected -= OnControllerConnected;
		// Both Storage and its cursor field are checked before the cursor is parked.
		if (Storage.Instance != null && Storage.Instance._go_controller_cursor != null)
		{
			Storage.Instance.go_controller_cursor.transform.parent = Storage.Instance.transform;
			Storage.Instance.go_controller_cursor.transform.position = new Vector3(0f, 10000f, 0f);
		}
		// The other layers reselect, so the cursor lands on a button of whichever layer now takes
		// input.
		foreach (GUILayer layer in layers)
		{
			layer.UpdateOkButtonSelection();
		}
	}

	protected void AddOkButton(UIButton button)
	{
		if (button != null && button.gameObject.activeInHierarchy && button.controlState != UIButton.CONTROL_STATE.NONE)
		{
			_okButtons.Add(button);
		}
	}

	protected void OnControlButtonPressed(UController.eControlButton buttonType)
	{
		// Controller input is ignored while an ad impression is visible.
		if (PluginManager.ads.IsImpressionVisible())
		{
			return;
		}
		if (!((CGame.popupLayer.HasPopup() && this is GUIPopup && (this as GUIPopup).IsTopPopup()) || !CGame.popupLayer.HasPopup()))
		{
			return;
		}
		switch (buttonType)
		{
		case UController.eControlButton.BACK:
			if (_onBackButton != null)
			{
				_onBackButton();
			}
			if (CGame.Instance != null)
			{
				// After the back action, the UIManager's input block is lifted.
				CGame.Instance.GetComponent<UIManager>().blockInput = false;
			}
			break;
		case UController.eControlButton.PAUSE:
			if (_onPauseButton != null)
			{
				_onPauseButton();
			}
			break;
		case UController.eControlButton.OK:
			if (UController.Instance == null || !UController.Instance.IsControllerConnected)
			{
				break;
			}
			// The bounds check covers an index left stale after buttons were filtered out.
			if (_okButtons != null && _okButtons.Count > _selectedOkButton && _selectedOkButton >= 0 && _okButtons[_selectedOkButton].OnPressInput != null)
			{
				_okButtons[_selectedOkButton].OnPressInput();
			}
			break;
		case UController.eControlButton.LEFT:
		case UController.eControlButton.L1:
		case UController.eControlButton.L2:
			if (!(UController.Instance == null) && UController.Instance.IsControllerConnected && !TutorialSystem.HasActiveTutorialOnGUI(this))
			{
				// Wraps around: with 3 buttons, LEFT from 0 selects 2. On an empty list the index
				// becomes -1.
				_selectedOkButton--;
				if (_selectedOkButton < 0)
				{
					_selectedOkButton = _okButtons.Count - 1;
				}
				UpdateOkButtonSelection();
			}
			break;
		case UController.eControlButton.RIGHT:
		case UController.eControlButton.R1:
		case UController.eControlButton.R2:
			if (!(UController.Instance == null) && UController.Instance.IsControllerConnected && !TutorialSystem.HasActiveTutorialOnGUI(this))
			{
				// With 3 buttons, RIGHT from 2 wraps to 0.
				_selectedOkButton++;
				if (_selectedOkButton >= _okButtons.Count)
				{
					_selectedOkButton = 0;
				}
				UpdateOkButtonSelection();
			}
			break;
		}
	}
}
