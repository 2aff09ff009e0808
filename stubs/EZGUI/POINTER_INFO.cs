// Stand-in for EZ GUI's pointer record (POINTER_INFO), the input delegate type and IUIObject.
// Only the parts the game reads: which event happened and on which control.

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	bool controlIsEnabled { get; set; }
	void AddInputDelegate(EZInputDelegate del);
	void RemoveInputDelegate(EZInputDelegate del);
	void SetInputDelegate(EZInputDelegate del);
}

public struct POINTER_INFO
{
	// PRESS_UP belongs to the game's changed copy of the toolkit.
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		MOVE_OFF,
		RELEASE_OFF,
		DRAG,
		PRESS_UP
	}

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}
