using UnityEngine;

/// <summary>
/// The size of a font mesh's text as drawn: the world-space bounds of its renderer, which are GUI
/// units under the GUI camera. SpriteTextExtensions shrinks and wraps texts with it.
/// </summary>
public class TextSize
{
	Renderer renderer;

	public TextSize(TextMesh textMesh)
	{
		renderer = textMesh.renderer;
	}

	public float width
	{
		get { return renderer.bounds.size.x; }
	}

	public float height
	{
		get { return renderer.bounds.size.y; }
	}
}
