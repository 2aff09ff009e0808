using System;
using UnityEngine;

/// <summary>
/// Reads the keys and the game controller each frame and passes them to the GUI layers
/// (GUILayer) as control buttons. The device's back key (Escape) is BACK.
/// </summary>
public class UController : MonoBehaviour
{
	public enum eControlButton
	{
		BACK,
		PAUSE,
		OK,
		LEFT,
		L1,
		L2,
		RIGHT,
		R1,
		R2,
	}

	public static UController Instance;

	public static event Action<eControlButton> OnButtonPressed;
	public static event Action<bool> OnControllerConnected;

	static readonly KeyCode[] keys = { KeyCode.Escape, KeyCode.P, KeyCode.Return, KeyCode.LeftArrow, KeyCode.RightArrow };
	static readonly eControlButton[] buttons = { eControlButton.BACK, eControlButton.PAUSE, eControlButton.OK, eControlButton.LEFT, eControlButton.RIGHT };

	public bool IsControllerConnected { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		bool connected = Input.GetJoystickNames().Length > 0;
		if (connected != IsControllerConnected)
		{
			IsControllerConnected = connected;
			if (OnControllerConnected != null)
				OnControllerConnected(connected);
		}
		for (int i = 0; i < keys.Length; i++)
		{
			if (Input.GetKeyDown(keys[i]) && OnButtonPressed != null)
				OnButtonPressed(buttons[i]);
		}
	}
}
