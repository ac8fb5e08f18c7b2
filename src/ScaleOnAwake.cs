/*
 * Multiplies the local scale by the serialized factor once in Awake; a factor left at its default
 * of 0 shrinks the object to nothing.
 */
using UnityEngine;

public class ScaleOnAwake : MonoBehaviour 
{
	[SerializeField]
	private float scaleMultiplier;
	public float ScaleMultiplier
	{
		get { return scaleMultiplier; }
	}
	private void Awake()
	{
		transform.localScale *= scaleMultiplier;
	}
}
