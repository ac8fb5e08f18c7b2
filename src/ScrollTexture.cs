/*
 * Scrolls the main texture of this object's material each frame, adding smoothed frame time times
 * each axis speed to the offset.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {

	public float scrollSpeedX;
	public float scrollSpeedY;
	float startOffsetX;
	float startOffsetY;
	float offsetX;
	float offsetY;
	
	void Update () {
		offsetX += Time.smoothDeltaTime * scrollSpeedX;
		offsetY += Time.smoothDeltaTime * scrollSpeedY;

		renderer.material.SetTextureOffset ("_MainTex", new Vector2(startOffsetX + offsetX, startOffsetY + offsetY));		
	}
}
