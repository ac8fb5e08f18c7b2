using System;
using UnityEngine;

/// <summary>
/// The look of each part of the maze: its fog colour, blended from one part into the next as the
/// runner goes, and the scene's lights, one setup for each quality setting. Tagged
/// "EnvironmentSettings".
/// </summary>
public class EnvironmentSettings : MonoBehaviour {

	[Serializable]
	public class ThemeLook {
		public MazeTheme theme;
		public Color fogColor;
	}

	[SerializeField] private ThemeLook[] looks = new ThemeLook[0];
	/// <summary>
	/// One light setup for each quality preset, in the presets' order.
	/// </summary>
	[SerializeField] private GameObject[] lightSetups = new GameObject[0];

	private Color FogColor(MazeTheme theme) {
		ThemeLook look = Array.Find(looks, l => l.theme == theme);
		return look == null ? RenderSettings.fogColor : look.fogColor;
	}

	public void SetBlend(MazeTheme from, MazeTheme to, float blend) {
		RenderSettings.fogColor = Color.Lerp(FogColor(from), FogColor(to), blend);
	}

	/// <summary>
	/// Turns on the light setup of the current quality setting and the others off.
	/// </summary>
	public void SetLightSetup() {
		for (int i = 0; i < lightSetups.Length; i++) {
			lightSetups[i].SetActive(i == (int)Quality.setting);
		}
	}
}
