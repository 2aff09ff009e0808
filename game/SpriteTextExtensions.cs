/*
 * Extension methods on SpriteText that, when localization is active for the current language and
 * the label sets needToLocalize, move its text into a child TextMesh with four offset shadow
 * TextMeshes that draw a border. Most accessors first call InitLanguage, which rebuilds that
 * TextMesh when the label's stored language id no longer matches the current one. SetText fills
 * the TextMesh: it wraps words to maxWidth when multiline is set, turns [#rrggbb] markers into
 * rich-text color tags (border color for the shadows), then UpdateBounds shrinks the character
 * size until the plain text fits. The methods share state kept on the label: guiText, shadowTexts,
 * baseText, startGUITextSize and numberOfLines.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SpriteTextExtensions {

	/// <summary>
	/// Holds the last line width FormatString measured; being static, it is shared by every label.
	/// </summary>
	private static float TextSize = 0;

	/// <summary>
	/// When true, SetText, UpdateBounds, FormatString and GetEnterIndex write traces with
	/// Debug.Log.
	/// </summary>
	public static bool needLog = false;

	public static void ChangeLanguage(this SpriteText label)
	{
		// The current text is read before the old TextMesh is destroyed, so SetText can write it
		// back into whichever target exists afterwards.
		string _text = GetText(label);
		
		if (label.guiText)
		{
			GameObject.DestroyImmediate(label.guiText.gameObject);
			label.guiText = null;
		}

		// When this test fails, guiText stays null and the later SetText writes to the label's own
		// Text instead.
		if(Localization.Instance != null && Localization.Instance.IsLocalizableLanguage() && label.needToLocalize)
		{
			// new text object
			GameObject textGO = new GameObject();
			
			textGO.transform.parent = label.transform;
			
			float japaneseOffsetY = Localization.Instance.CurrentLanguageId == Language.eLanguage.Japanese ? -5 : 0;
			textGO.transform.localPosition = new Vector3(0, japaneseOffsetY, -1);
			textGO.layer = LayerMask.NameToLayer(Localization.Instance.layerName);

			label.guiText = textGO.AddComponent<TextMesh>();
			// The SpriteText size is divided by 6 to get a TextMesh size; startGUITextSize keeps
			// the result so that UpdateBounds can restart shrinking from it each time.
			label.guiText.characterSize = label.characterSize / 6;
			label.startGUITextSize = label.guiText.characterSize;
			label.guiText.anchor = ConvertAnchor(label.anchor);
			label.guiText.alignment = ConvertAlignment(label.alignment);
			
			label.guiText.font = Localization.GetFont();
			// The material is loaded from Resources by the font's name plus "_m" and set on the
			// renderer with the font.
			label.guiText.renderer.sharedMaterials = new Material[1] {
				Resources.Load<Material>( Localization.GetFont().name+"_m" )
			};

			label.guiText.color = label.color;
			label.guiText.transform.localRotation = Quaternion.Euler(Vector3.zero);
			label.guiText.transform.localScale = new Vector3(1, 1, 1);
			
			if( Localization.Instance.CurrentLanguageId == Language.eLanguage.Japanese)
			{
				// textGO and guiText share one transform, so for Japanese this adds 5 back onto
				// the -5 set above and y ends at 0.
				label.guiText.transform.localPosition += new Vector3(0f, 5f, 0f);
			}

			label.shadowTexts.Clear();
			// Border copies are made only for a non-white borderColor; otherwise shadowTexts stays
			// empty and the shadow loops elsewhere do nothing.
			if (label.borderColor != Color.white)
			{
				for (int i = 0; i < 4; i++)
				{
					GameObject shadowTextGO = new GameObject();
					
					shadowTextGO.transform.parent = label.guiText.transform;
			
					switch (i)
					{
						case 0:
							// The four copies sit one or two units off in each diagonal and 0.1
							// further along z, parented to the main TextMesh so they follow it.
							// Their color is not set here; SetText gives them the border color
							// through rich-text tags.
							shadowTextGO.transform.localPosition = new Vector3(1, -2, 0.1f);
							break;
						case 1:
							shadowTextGO.transform.localPosition = new Vector3(1, 1, 0.1f);
							break;
						case 2:
							shadowTextGO.transform.localPosition = new Vector3(-1, 1, 0.1f);
							break;
						case 3:
							shadowTextGO.transform.localPosition = new Vector3(-1, -1, 0.1f);
							break;
					}

					shadowTextGO.layer = LayerMask.NameToLayer(Localization.Instance.layerName);

					TextMesh shadowText = shadowTextGO.AddComponent<TextMesh>();

					shadowText.characterSize = label.characterSize / 6;
					shadowText.anchor = ConvertAnchor(label.anchor);
					shadowText.alignment = ConvertAlignment(label.alignment);
					
					shadowText.font = Localization.GetFont();
					shadowText.renderer.sharedMaterials = new Material[1] {
						Resources.Load<Material>( Localization.GetFont().name + "_m")
					};
				
					shadowText.transform.localRotation = Quaternion.Euler(Vector3.zero);
					shadowText.transform.localScale = new Vector3(1, 1, 1);
	
					label.shadowTexts.Add(shadowText);
				}
			}
		}
		
		SetText(label, _text);
	}


	private static void InitLanguage(this SpriteText label)
	{
		if(Localization.Instance != null && label.actualLanguageId != (int)Localization.Instance.CurrentLanguageId && label.needToLocalize)
		{
			if (label.guiText)
				label.guiText.text = string.Empty;
			else
				label.Text = string.Empty;

			// The id is stored before ChangeLanguage runs, because ChangeLanguage calls GetText
			// and SetText, which call back into here; with the ids equal those nested calls do
			// nothing. The text was cleared above, so the rebuilt label starts empty.
			label.actualLanguageId = (int)Localization.Instance.CurrentLanguageId;
			label.ChangeLanguage();
		}

	}

	public static void SetText(this SpriteText label, string text)
	{
		label.InitLanguage();
		
		if (label.guiText)
		{
			if (needLog) Debug.Log("text = " + text);

			// Clearing the label's own Text keeps it from drawing beside the TextMesh.
			label.Text = string.Empty;
			label.guiText.text = text;
			// The count restarts at 1 and FormatString raises it for each break it keeps.
			label.numberOfLines = 1;
			if (label.maxWidth > 0 && label.multiline)
			{
				label.FormatString(label.guiText.text, label.maxWidth);
			}

			int count = 0;
			
			text = label.guiText.text;
			label.baseText = label.guiText.text;
			string _shadowText = label.guiText.text;
			// Markers are replaced one at a time, leftmost first. Example:
			// "[#ff0000]Hi[#00ff00]Yo" becomes "<color=#ff0000>Hi</color>
			// <color=#00ff00>Yo</color>". The shadow string gets tags at the same places but
			// always with the border color. baseText keeps the text with the markers removed and
			// is what UpdateBounds measures.
			string borderColorHex = Util.ColorToHexString(label.borderColor);
			{
				// 컬러 파싱
				while (text.IndexOf("[#", 0) > -1)
				{
					int colorIndex = text.IndexOf("[#", 0);
					string colorSubStr = text.Substring(colorIndex, "[#000000]".Length);
					string colorStr = text.Substring(colorIndex + 1, "#000000".Length);

					_shadowText = _shadowText.Remove(colorIndex, colorSubStr.Length);
					text = text.Remove(colorIndex, colorSubStr.Length);
					label.baseText = label.baseText.Replace(colorSubStr, string.Empty);
					if (count == 0)
					{
						text = text.Insert(colorIndex, "<color=" + colorStr + ">");
						_shadowText = _shadowText.Insert(colorIndex, "<color=#" + borderColorHex + ">");
					}
					else
					{
						text = text.Insert(colorIndex, "</color> <color=" + colorStr + ">");
						_shadowText = _shadowText.Insert(colorIndex, "</color> <color=#" + borderColorHex + ">");
					}

					count++;
				}

				// A single closing tag is appended after the last opened color, because each later
				// marker closes the one before it.
				if (count > 0)
				{
					text += "</color>";
					_shadowText += "</color>";
				}
			}

		
			label.guiText.text = text;

			for (int i = 0; i < label.shadowTexts.Count; i++)
			{
				label.shadowTexts[i].text = "<color=#" + borderColorHex + ">" + _shadowText + "</color>";
			}
			
			// UpdateBounds measures baseText and then puts the tagged text back, so it has to run
			// after both strings are built.
			label.UpdateBounds();
		}
		else
		{
			label.Text = text;		
		}

	}

	public static string GetText(this SpriteText label)
	{
		label.InitLanguage();
		
		if (label.guiText)
		{
			return label.guiText.text;
		}
		else
		{
			return label.Text;
		}
	}
	
	public static float GetTextWidth(this SpriteText label)
	{
		label.InitLanguage();
		
		if (label.guiText)
		{
			return new TextSize(label.guiText).width;
		}
		else
		{
			return label.GetWidth(label.Text);
		}
	}

	public static void Wrap(this SpriteText label, int characterCount)
    {
		// The length counts the TextMesh text, which includes any color tags. Example: "Hello
		// world" with characterCount 8 becomes "Hello" plus "...", which is 8 characters.
		if (label.GetText().Length <= characterCount)
			return ;
					
		label.SetText(label.GetText().Substring(0, characterCount - 3) + "...");					
    }

	public static void SetColor2(this SpriteText label, Color c)
	{
		label.InitLanguage();

		if (label.guiText)
		{
			label.guiText.color = c;
			if (label.shadowTexts != null && label.shadowTexts.Count > 0)
			{
				// The shadows keep the red, green and blue of the first shadow and only take the
				// alpha from c, so the border fades along with the text.
				Color shadowColor = new Color(label.shadowTexts[0].color.r, label.shadowTexts[0].color.g, label.shadowTexts[0].color.b, c.a);
				for (int i = 0; i < label.shadowTexts.Count; i++)
				{
					label.shadowTexts[i].color = shadowColor;
				}
			}
		}
		else
		{			
			label.SetColor(c);		
		}
	}

	public static void UpdateBounds(this SpriteText label)
    {
		if (label.maxWidth > 0 && label.guiText)
		{
			label.InitLanguage();
			
			// Shrinks from the starting size in steps of 0.5 until the plain text fits maxWidth,
			// and maxHeight when that is non-zero, or the size is down to 0.5. It then puts the
			// tagged text back.
			label.guiText.characterSize = label.startGUITextSize;
			
			// The tagged strings are kept aside because the loop below measures the plain baseText
			// in guiText.
			string _text = label.guiText.text.Trim();
			string _shadowText = string.Empty;
			if (label.shadowTexts.Count > 0)
			{
				_shadowText = label.shadowTexts[0].text.Trim();
			}

			// Tags that are separated only by a line break are joined.
			_shadowText = _shadowText.Replace(">\n<", "><");
			label.guiText.text = label.baseText.Trim();
			float textWidth = 0f;
			float textHeight = 0f;
			// Starting from 5, for example, there are at most nine steps down to 0.5. A starting
			// size of 0.5 or less is never measured.
			while (label.guiText.characterSize > 0.5f)
			{
				textWidth = new TextSize(label.guiText).width;
				textHeight = new TextSize(label.guiText).height;
				if (needLog) Debug.Log(label.guiText.text + " = " + textWidth + " - " + textHeight);
				if (textWidth <= label.maxWidth && (label.maxHeight == 0 || textHeight <= label.maxHeight))
				{
					break;
				}
				label.guiText.characterSize -= 0.5f;
			}
            label.guiText.text = _text;
			
			for (int i = 0; i < label.shadowTexts.Count; i++)
            {
                label.shadowTexts[i].text = _shadowText;
				// The shadows copy the final size so that they stay aligned with the main text.
				label.shadowTexts[i].characterSize = label.guiText.characterSize;  
			}
		}

    }

	public static void SetGUITextColor(this SpriteText label, Color c)
	{
		label.InitLanguage();

		if (label.guiText)
		{
			label.guiText.color = c;						
		}
	}

	public static void SetCharacterSize2(this SpriteText label, float size)
	{
		label.InitLanguage();

		if (label.guiText)
		{
			label.guiText.characterSize = size;
			for (int i = 0; i < label.shadowTexts.Count; i++)
			{
				label.shadowTexts[i].characterSize = label.guiText.characterSize;
			}
		}
	}

	public static int GetNumberOfLines(this SpriteText label)
	{
		label.InitLanguage();

		if (label.guiText)
		{
			return label.numberOfLines;
		}
		else
		{			
			// Labels without a TextMesh report 0, not 1.
			return 0;
		}
	}

	private static void FormatString(this SpriteText label, string text, float lineLength)
    {
		label.numberOfLines = 1;
		char[] delimiters = {' ', '\n'};
		// Index i counts every entry of the split, empty ones included, which matches the way
		// GetEnterIndex counts words. So a break from the source text lands before the same word.
		string[] textArr = text.Split(delimiters);
		string result = string.Empty;
		int wordsInaRow = 0;
		List<int> enterResultIndexList = GetEnterIndex (text);
		for (int i = 0; i < textArr.Length; ++i)
		{
			string t = textArr[i].Trim ();
			if (t != string.Empty)
			{
				if (i == 0)
				{
					wordsInaRow = 1;
					result = t;
					label.guiText.text = result;
				}
				if (enterResultIndexList != null && enterResultIndexList.Contains(i) == true)
				{
					if (needLog) Debug.Log("--------llll = " + label.guiText.text);
					result += "\n";
					wordsInaRow = 0;
					++label.numberOfLines;
					label.guiText.text += "\n";
				}
				if (i > 0)
	            {
					wordsInaRow++;
					result += " " + t;
					label.guiText.text = result;
				}
				if (needLog) Debug.Log("guitexttext = " + label.guiText.text + " - " + label.guiText.characterSize);
				TextSize = new TextSize(label.guiText).width;
				if (needLog) Debug.Log("textSize = " + TextSize + " - " + lineLength);
				if (needLog) Debug.Log("wordsInaRow = " + wordsInaRow);
					
				// When the line gets too wide, the last word moves onto a new line. If that word
				// is alone on its line, lineLength is raised to its width, and later lines are
				// measured against this wider limit.
				if (TextSize > lineLength)
				{
					if (wordsInaRow == 1)
					{
						lineLength = TextSize;
					}
					// This cuts the word just added, and the Trim drops the space before it.
					result = result.Substring(0, result.Length - t.Length).Trim();
					if (result == string.Empty)
					{
						result = t;
						wordsInaRow = 1;
					}
					else
					{
						wordsInaRow--;
						result += "\n" + t;
						++label.numberOfLines;
					}
					label.guiText.text = result;
					wordsInaRow = 1;
				}
				if (needLog) Debug.Log("guitexttext2 = " + label.guiText.text);
			}
		}
    }
	
	/// <summary>
	/// For each line but the last, this returns the running count of space-separated words, which
	/// is the index of the first word on the next line. Example: "ab cd\nef" gives [2], and index 2
	/// is "ef" in FormatString's split.
	/// </summary>
	public static List<int> GetEnterIndex(string text)
	{
		List<int> enterResultIndexList = new List<int>();
		int wordsInaRow = 0;
		if (text != string.Empty)
		{
			char[] delimiters = {'\n'};
			string[] textLineArr = text.Split(delimiters);
			if (textLineArr != null)
			{
				for (int i = 0; i < textLineArr.Length - 1; ++i)
				{
					wordsInaRow += textLineArr[i].Split(new char[]{' '}).Length;
					if (needLog) Debug.Log("---------------rr =  " + text + " - " + wordsInaRow);
					enterResultIndexList.Add(wordsInaRow);
				}
			}
		}
		return enterResultIndexList;
	}

	/// <summary>
	/// Each anchor maps to the TextAnchor with the same position; any other value falls back to
	/// MiddleCenter.
	/// </summary>
	public static TextAnchor ConvertAnchor(SpriteText.Anchor_Pos anc)
	{
		switch (anc)
		{
			case SpriteText.Anchor_Pos.Upper_Left:
				return TextAnchor.UpperLeft;
			case SpriteText.Anchor_Pos.Middle_Left:
				return TextAnchor.MiddleLeft;
			case SpriteText.Anchor_Pos.Lower_Left:
				return TextAnchor.LowerLeft;
			case SpriteText.Anchor_Pos.Upper_Center:
				return TextAnchor.UpperCenter;
			case SpriteText.Anchor_Pos.Middle_Center:
				return TextAnchor.MiddleCenter;
			case SpriteText.Anchor_Pos.Lower_Center:
				return TextAnchor.LowerCenter;
			case SpriteText.Anchor_Pos.Upper_Right:
				return TextAnchor.UpperRight;
			case SpriteText.Anchor_Pos.Middle_Right:
				return TextAnchor.MiddleRight;
			case SpriteText.Anchor_Pos.Lower_Right:
				return TextAnchor.LowerRight;
			default:
				return TextAnchor.MiddleCenter;
		}
	}
	
	/// <summary>
	/// Values that are not Left, Center or Right fall back to Center.
	/// </summary>
	public static TextAlignment ConvertAlignment(SpriteText.Alignment_Type alig)
	{
		switch (alig)
		{
			case SpriteText.Alignment_Type.Left:
				return TextAlignment.Left;
			case SpriteText.Alignment_Type.Center:
				return TextAlignment.Center;
			case SpriteText.Alignment_Type.Right:
				return TextAlignment.Right;
			default:
				return TextAlignment.Center;
		}
	}
}
