/*
 * Settings screen that adds nothing beyond its SettingsScreen base.
 */
using UnityEngine;
public class IS_SettingsMain : SettingsScreen
{
}
