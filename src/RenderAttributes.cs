/*
 * Holds a serializable ambient light color, black with full alpha by default, as a
 * ScriptableObject.
 */
using UnityEngine;
using System;

[Serializable]
public class RenderAttributes : ScriptableObject
{
	
	[SerializeField] public Color ambientLight = new Color(0, 0, 0, 1);

}
