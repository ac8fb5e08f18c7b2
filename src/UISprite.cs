/// <summary>
/// A widget that shows a sprite of its atlas, by name.
/// </summary>
public class UISprite : UIWidget {

	public string spriteName;
}
