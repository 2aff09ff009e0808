// Stand-in for EZ GUI's SpriteText (bitmap-font text) in the game's changed copy, which adds a
// TextMesh (guiText) with outline copies for languages drawn from a system font; the game's
// SpriteTextExtensions fills those. There is no font here: text, colour, size, anchor and
// alignment are kept as set.
using System;
using System.Collections.Generic;
using UnityEngine;

// As in the toolkit, the text is drawn by a mesh renderer on its own object.
[RequireComponent(typeof(MeshRenderer))]
public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos
	{
		Upper_Left,
		Upper_Center,
		Upper_Right,
		Middle_Left,
		Middle_Center,
		Middle_Right,
		Lower_Left,
		Lower_Center,
		Lower_Right
	}

	public enum Alignment_Type
	{
		Left,
		Center,
		Right
	}

	[SerializeField] string text = string.Empty;
	public float characterSize = 1f;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public Alignment_Type alignment = Alignment_Type.Left;
	public Color color = Color.white;
	public float maxWidth = 0f;
	public bool multiline = true;
	public Vector3 topClipPosition;
	public Vector3 bottomClipPosition;

	// The changed copy's members, used by SpriteTextExtensions.
	[NonSerialized] public TextMesh guiText;
	[NonSerialized] public List<TextMesh> shadowTexts = new List<TextMesh>();
	public bool needToLocalize = true;
	public Color borderColor = Color.white;
	public float maxHeight = 0f;
	[NonSerialized] public float startGUITextSize;
	// -1: not yet built for any language.
	[NonSerialized] public int actualLanguageId = -1;
	[NonSerialized] public string baseText = string.Empty;
	[NonSerialized] public int numberOfLines = 1;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	// Without a font every character is taken as half the character size wide; the widest line
	// counts.
	public float GetWidth(string str)
	{
		int longest = 0;
		foreach (string line in str.Split('\n'))
			longest = Math.Max(longest, line.Length);
		return longest * characterSize * 0.5f;
	}
}
