using UnityEngine;

/// <summary>
/// Confirm goes to "Next" and cancel to "Cancel".
/// </summary>
public class ReviveAntidoteState : GUIInterfaceScreen
{
	[SerializeField] private UIButton confirmButton;
	[SerializeField] private UIButton cancelButton;
	
	protected override void Activate ()
	{
		base.Activate();
		
		// Handlers are added on every activation.
		confirmButton.onClick += () => SendEvent("Next");
		cancelButton.onClick += () => SendEvent("Cancel");
	}
}
