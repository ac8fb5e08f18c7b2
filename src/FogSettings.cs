/*
 * On start, sets scene fog density from the quality preset: 0.025 on High, 0.05 on any other
 * preset.
 */
using UnityEngine;

public class FogSettings : MonoBehaviour {
	// Use this for initialization
	void Start () 
	{
		switch (Quality.setting) {
			case global::Quality.Preset.High:
				RenderSettings.fogDensity = 0.025f;
				break;
			default:
				RenderSettings.fogDensity = 0.05f;
				break;
		}
	}
}
