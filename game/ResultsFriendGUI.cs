/*
 * Fills one leaderboard row with place, name and formatted points; a row whose friend name is "Me"
 * gets a different color prefix from all other rows.
 */
using UnityEngine;

public class ResultsFriendGUI : MonoBehaviour 
{
	public SpriteText lbl_place;
	public SpriteText lbl_name;
	public SpriteText lbl_point;
	
	private int _place;
	private Score _friend;
	private int _point;
	
	public void Init(int place, Score f, int point)
	{
		_place = place;
		_friend = f;
		_point = point;


		InitLabels();
	}
	
	private void InitLabels()
	{
		string color = _friend.friend.name == "Me" ? "[#00FF00]" : "[#FFFFFF]";
		lbl_place.SetText(color + _place + ".");
		lbl_name.SetText(color + _friend.friend.name);
		lbl_point.SetText(color + Util.FormatCash(_point));
	}
}
