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
		
		// Handlers are added on every activation and removed on deactivation, so a click sends one event.
		confirmButton.onClick += OnConfirm;
		cancelButton.onClick += OnCancel;
	}

	protected override void Deactivate ()
	{
		confirmButton.onClick -= OnConfirm;
		cancelButton.onClick -= OnCancel;
		base.Deactivate();
	}

	private void OnConfirm () { SendEvent("Next"); }

	private void OnCancel () { SendEvent("Cancel"); }
}
