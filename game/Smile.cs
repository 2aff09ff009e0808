/*
 * Shared text styling: bracketed hex colour tags for rich text and font border colours.
 */
using UnityEngine;

public class Smile 
{
	/// <summary>
	/// These are static fields rather than constants, so any code can change them at runtime for
	/// every user.
	/// </summary>
	public static string FONT_COLOR_BLACK		= "[#000000]";
	public static string FONT_COLOR_GREEN		= "[#00FF00]";
	public static string FONT_COLOR_RED			= "[#FF0000]";
	public static string FONT_COLOR_ERROR		= "[#800000]";
	public static string FONT_COLOR_ICON		= "[#7F7F7F]";

	/// <summary>
	/// Same tag as FONT_COLOR_BLACK.
	/// </summary>
	public static string FONT_COLOR_GAMENAME	= "[#000000]";

	public static string FONT_COLOR_WHITE		= "[#FFFFFF]";
	public static string FONT_COLOR_RESULTS_YELLOW= "[#FFFF00]";
	public static string FONT_COLOR_PRACTICESTART_DESC= "[#FF8000]";
	public static string FONT_COLOR_ORANGE		= "[#FF7F27]";
	
	public static string FONT_COLOR_MENU_TITLE	= "[#CC0000]";

	public static Color FONT_BORDER_COLOR 		= new Color(0.0f,0.0f,0.01f,1.0f);
	public static Color FONT_BORDER_COLOR_LIGHT = new Color (1.0f,1.0f,0.99f,1.0f);

	/// <summary>
	/// Holds the same value as FONT_BORDER_COLOR.
	/// </summary>
	public static Color FONT_BORDER_COLOR_FACEBOOK = new Color(0.0f,0.0f,0.01f,1.0f);
}
