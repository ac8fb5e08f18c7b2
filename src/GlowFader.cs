using UnityEngine;

// changes the alpha of the glow material
public class GlowFader : MonoBehaviour 
{
	public float fadeValue; 
	private Material mat;
	private Color startColor;
		
	void Start ()
	{
		// renderer.material gives this object its own material instance, so other objects are
		// unaffected.
		mat = renderer.material;
		startColor = mat.GetColor("_Color");
	}
	
	void Update () {
		// Alpha is rewritten every frame from fadeValue. RGB keeps the starting color.
		mat.SetColor("_Color",new Color(startColor.r, startColor.g, startColor.b, fadeValue));
	}
}
