/*
 * Exposes a global quality preset through a static instance that Awake assigns. The static setting
 * property reads that instance, so it must not be used before a Quality component has run Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class Quality : MonoBehaviour
{
	[System.Serializable]
	public class IphoneQuality
	{
		public iPhoneGeneration generation;
		public Preset setting;

		public IphoneQuality(iPhoneGeneration generation)
		{
			this.generation = generation;
			this.setting = Preset.Low;
		}
	}

	public enum Preset : int
	{
		Low,
		High,
	}

	public Preset editorSetting;

	public List<IphoneQuality> iphoneSettings = new List<IphoneQuality>();

	public bool useEditorOverride = true;


	private static Quality instance;

	public static Preset setting
	{
		get { return instance._setting; }
		private set { instance._setting = value; }
	}

	private Preset _setting;

	void Awake()
	{
		instance = this;
		setting = GetPreset();
	}

	Preset GetPreset()
	{
		// Returns High for every device.
		return Preset.High;
	}

}
