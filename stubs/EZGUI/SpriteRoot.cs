// Stand-in for EZ GUI's SpriteRoot, the base of every sprite (PackedSprite, UIButton, UIProgressBar).
// There is no mesh: size, colour and UV rectangle are kept as set.
using UnityEngine;

// As in the toolkit, a sprite is drawn by a mesh renderer on its own object.
[RequireComponent(typeof(MeshRenderer))]
public class SpriteRoot : MonoBehaviour
{
	public float width;
	public float height;
	public Color color = Color.white;
	public Rect uvRect = new Rect(0, 0, 1, 1);

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetSize(float w, float h)
	{
		width = w;
		height = h;
	}

	public void SetUVs(Rect uv)
	{
		uvRect = uv;
	}
}
