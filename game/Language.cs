/// <summary>
/// The languages of the game. The order is the column order of the text table after its key
/// column (Resources/Localization.txt), so a language's texts are in column 1 + (int)id.
/// </summary>
public class Language
{
	public enum eLanguage
	{
		English,
		German,
		Russian,
		Japanese,
	}

	/// <summary>
	/// Each language's name in its own tongue, as the Options language button shows it.
	/// </summary>
	public static readonly string[] names = { "English", "Deutsch", "Русский", "日本語" };
}
