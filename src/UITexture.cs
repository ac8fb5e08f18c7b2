using UnityEngine;

/// <summary>
/// A widget that shows a texture.
/// </summary>
public class UITexture : UIWidget {

	public Texture mainTexture;
}
