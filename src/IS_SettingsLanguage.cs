/*
 * Settings screen that repositions its child draggable panel on each activation.
 */
using UnityEngine;
public class IS_SettingsLanguage : SettingsScreen
{
	public override void Activate()
	{
		base.Activate();
		base.GetComponentInChildren<UIDraggablePanel>().HopefullyForceReposition();
	}
}
