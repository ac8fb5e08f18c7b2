/*
 * Settings screen that rebuilds the credits label from the serialized notices, in list order, on
 * each activation, then repositions its child draggable panel.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class IS_SettingsCredits : SettingsScreen
{
	[SerializeField]
	private UILabel creditsLabel;
	[SerializeField]
	private List<SerializedString> copyrightNotices = new List<SerializedString>();
	public override void Activate()
	{
		base.Activate();
		StringBuilder stringBuilder = new StringBuilder();
		foreach (SerializedString notice in this.copyrightNotices)
		{
			stringBuilder.Append(notice.value.Value);
			// Two newlines follow every notice, the last one included, so notices A and B give
			// "A\n\nB\n\n".
			stringBuilder.Append("\n\n");
		}
		this.creditsLabel.text = new UnlocalizedStringItem(stringBuilder.ToString(), StringItem.Effect.NoEffect);
		base.GetComponentInChildren<UIDraggablePanel>().HopefullyForceReposition();
	}
}
