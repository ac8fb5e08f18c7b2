/// <summary>
/// A texture widget whose texture is made for the player's language (the logo, titles).
/// </summary>
public class UILocalizedTexture : UITexture {
}
