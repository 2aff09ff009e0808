// Stand-in for EZ GUI's PackedSprite (an atlas sprite with UV animations). There are no frames to
// show, so PlayAnim only records which animation is playing.
public class PackedSprite : SpriteRoot
{
	public string playingAnim { get; private set; }

	public void PlayAnim(string name)
	{
		playingAnim = name;
	}
}
