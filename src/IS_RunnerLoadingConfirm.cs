/*
 * Sends the "Next" interface event whenever the serialized play button is clicked.
 */
using UnityEngine;

public class IS_RunnerLoadingConfirm  : GUIInterfaceScreen
{
    [SerializeField]
	private UIButton playButton;
	
	protected override void Awake ()
	{
		base.Awake ();
		playButton.onClick += () => {
			SendEvent("Next");
		};
	}
	
}
