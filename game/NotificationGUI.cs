/*
 * Shows a numeric count, hiding the whole object unless it exceeds zero.
 */
using UnityEngine;


public class NotificationGUI : MonoBehaviour 
{
	public SpriteText lbl_text;
	
	
	public NotificationGUI ()
	{
	}
	
	
	public void SetCounter (int count)
	{
		lbl_text.Text = "" + count;
		gameObject.SetActive(count > 0);
	}
}
