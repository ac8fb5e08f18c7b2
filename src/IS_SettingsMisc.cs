using UnityEngine;
/// <summary>
/// Misc settings screen; it adds nothing to SettingsScreen.
/// </summary>
public class IS_SettingsMisc : SettingsScreen
{
}
