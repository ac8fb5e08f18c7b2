/*
 * Settings screen with one toggle bound to two notification options. Initialize loads the toggle
 * from the gift-available option, and every change writes the same value to both gift options
 * through OnOptionToggled.
 */
using UnityEngine;
public class IS_SettingsNotification : SettingsScreen
{
	[SerializeField]
	private UIToggle toggle_NotifyAvailable;
	public override void Initialize()
	{
		this.toggle_NotifyAvailable.value = Options.Manager.Get<Options.NotifyGiftAvailable>().Value;
		this.toggle_NotifyAvailable.onCheckedChanged += delegate(bool isOn)
		{
			this.OnOptionToggled<Options.NotifyGiftAvailable>(isOn);
			this.OnOptionToggled<Options.NotifyGiftExpired>(isOn);
		};
	}
	private void OnOptionToggled<T>(bool isOn) where T : Options.Notification, new()
	{
		Options.Manager.Get<T>().Value = isOn;
	}
}
