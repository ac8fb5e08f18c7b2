/*
 * Reads the material's _EmisColor once at start, then writes the public color back every frame, so
 * changes to color show on the material.
 */
using UnityEngine;

public class EmisIntensityChanger : MonoBehaviour 
{
	public Color color;
	private Material mat;
	
	void Start ()
	{
		mat = renderer.material;
		color = mat.GetColor("_EmisColor");
	}
	
	void Update () 
	{
		mat.SetColor("_EmisColor",new Color(color.r, color.g, color.b, color.a));
	}
}
