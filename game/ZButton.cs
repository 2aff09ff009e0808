/*
 * Gives a UIButton a pressed look and an optional counter badge: Awake hooks the button's pointer
 * events, so pressing turns the label red at 95% scale, and releasing or moving off restores white
 * at full size, with the badge scaled alongside.
 */
using UnityEngine;

public class ZButton : MonoBehaviour
{
	public bool 				needValue = false;

	private UIButton 			btn;
	private SpriteText 			lbl_text;
	
	private NotificationGUI 	notificationGUI;
	
	void Awake() {
		btn = GetComponent<UIButton>();
		btn.AddInputDelegate(OnBtn_Input);
		lbl_text = btn.spriteText;
	}
	
	public void SetNotification(int count) {
		// The badge is created once and reused; later calls only update its counter.
		if(notificationGUI==null) {
			notificationGUI = Instantiate(Storage.Instance.p_NotificationGUI) as NotificationGUI; 
			notificationGUI.transform.parent = transform;
			// Placed 10 units inside the top-right corner, so a 200x80 button puts it at (90, 30,
			// -1).
			notificationGUI.transform.localPosition = new Vector3(GetComponent<UIButton>().width/2.0f-10.0f, GetComponent<UIButton>().height/2.0f-10.0f, -1f);
		}
		notificationGUI.SetCounter(count);
	}
	
	public void SetActiveButton(bool active) {
		// Does nothing when the button has no label.
		if(lbl_text!=null) {
			if(active) {
				lbl_text.SetColor2(new Color(1.0f, 0.0f, 0.0f));
				lbl_text.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
				if(notificationGUI!=null) {
					notificationGUI.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
				}
			} else {
				lbl_text.SetColor2(new Color(1.0f, 1.0f, 1.0f));
				lbl_text.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				if(notificationGUI!=null) {
					notificationGUI.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
			}
		}
	}
	
	private void OnBtn_Input(ref POINTER_INFO ptr) {
		switch(ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.MOVE:
			{
				SetActiveButton(true);
				break;}
			
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			{
				SetActiveButton(false);
				break;}
		}
	}
}
