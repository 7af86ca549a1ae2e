// Stand-in for NGUI's UISprite: holds the sprite name.
public class UISprite : UIWidget
{
	public string spriteName = "";
}
