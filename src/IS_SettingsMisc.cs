using UnityEngine;
/// <summary>
/// Misc settings screen with the sound switch.
/// </summary>
public class IS_SettingsMisc : SettingsScreen
{
	[SerializeField]
	private UIToggle toggle_Sound;
	/// <summary>
	/// The toggle is checked while the sound is on; changing it sets the audio mode option.
	/// </summary>
	public override void Initialize()
	{
		this.toggle_Sound.value = Options.Manager.Get<Options.AudioMode>().Value == Options.AudioMode.Mode.On;
		this.toggle_Sound.onCheckedChanged += delegate(bool isOn)
		{
			Options.Manager.Get<Options.AudioMode>().Value = isOn ? Options.AudioMode.Mode.On : Options.AudioMode.Mode.Off;
		};
	}
}
