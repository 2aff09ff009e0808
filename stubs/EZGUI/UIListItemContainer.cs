// Stand-in for EZ GUI's UIListItemContainer: marks an object as one item of a UIScrollList. Its
// length in the list is the height of the sprite on the same object (the game sizes that sprite
// to fit the item's text).
using UnityEngine;

public class UIListItemContainer : MonoBehaviour
{
	public float ItemHeight
	{
		get
		{
			SpriteRoot sprite = GetComponent<SpriteRoot>();
			return sprite != null ? sprite.height : 0f;
		}
	}
}
