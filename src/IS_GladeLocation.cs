/*
 * Screen for a single glade location. It cross-fades to this location's music when activated and
 * fades that music out when deactivated.
 */
using UnityEngine;

public class IS_GladeLocation : GUIInterfaceScreen {

	[SerializeField]
	protected CameraBehaviour cameraBehaviour;
	
	[SerializeField]
	protected CameraLayer cameraLayer;

	[SerializeField]
	protected AudioAsset locationMusic;

	// Use this for initialization
	protected override void Activate () 
	{
		base.Activate ();
		Music.CrossFadeMusic(locationMusic, 1, 1);

	}
	
	protected override void Deactivate () 
	{
		// stop this location from issuing any further events
		base.Deactivate ();
		Music.FadeAsset(locationMusic, 0, 1);
	}
}
