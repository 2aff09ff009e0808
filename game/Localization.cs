using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts. They live in the table Resources/Localization.txt: a header line, then one
/// line per key with its tab-separated texts in the Language.eLanguage order (a "\n" in a text is
/// a line break). CGame.Awake calls Awaken by hand, before any label asks for a text.
/// </summary>
public class Localization : MonoBehaviour
{
	public static Localization Instance;

	/// <summary>
	/// Layer of the font meshes that SpriteTextExtensions builds for labels of a localizable
	/// language, so the GUI camera draws them.
	/// </summary>
	public string layerName = "EZGUI Layer";

	public Language.eLanguage CurrentLanguageId { get; private set; }

	Dictionary<string, string[]> texts = new Dictionary<string, string[]>();

	public void Awaken()
	{
		Instance = this;
		string[] lines = Resources.Load<TextAsset>("Localization").text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		// Line 0 is the header.
		for (int i = 1; i < lines.Length; i++)
		{
			string[] columns = lines[i].TrimEnd('\r').Replace("\\n", "\n").Split('\t');
			texts[columns[0]] = columns;
		}
		CurrentLanguageId = (Language.eLanguage)PlayerPrefs.GetInt("Language", (int)Language.eLanguage.English);
	}

	/// <summary>
	/// The text of the key in the current language; English when that language has none, and the
	/// key itself when the table does not know it.
	/// </summary>
	public static string Localize(string key)
	{
		string[] columns;
		if (!Instance.texts.TryGetValue(key, out columns))
			return key;
		int column = 1 + (int)Instance.CurrentLanguageId;
		return column < columns.Length && columns[column] != string.Empty ? columns[column] : columns[1];
	}

	/// <summary>
	/// The sprite fonts of the labels hold the English letters only, so labels of any other
	/// language are drawn as font meshes (see SpriteTextExtensions.ChangeLanguage).
	/// </summary>
	public bool IsLocalizableLanguage()
	{
		return CurrentLanguageId != Language.eLanguage.English;
	}

	/// <summary>
	/// The font of the current language for those font meshes; its material is the resource
	/// named after it with "_m" appended.
	/// </summary>
	public static Font GetFont()
	{
		return Resources.Load<Font>("Font_" + Instance.CurrentLanguageId);
	}

	public static string GetLangName(Language.eLanguage id)
	{
		return Language.names[(int)id];
	}

	/// <summary>
	/// Moves on to the next language, after the last back to the first, and remembers it.
	/// </summary>
	public void ChangeNextLanguage()
	{
		CurrentLanguageId = (Language.eLanguage)(((int)CurrentLanguageId + 1) % Language.names.Length);
		PlayerPrefs.SetInt("Language", (int)CurrentLanguageId);
	}
}
