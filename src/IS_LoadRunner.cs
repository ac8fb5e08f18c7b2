/*
 * On activation, broadcasts the LOADING_RUN state as a global event and then loads the
 * RunnerLoading scene.
 */
using UnityEngine;

public class IS_LoadRunner : GUIInterfaceScreen 
{
	protected override void Activate()
	{
		base.Activate ();
		GlobalEvents.Invoke (new NUFEvent (NUFState.LOADING_RUN));
		Application.LoadLevel ("RunnerLoading");
	}
}
