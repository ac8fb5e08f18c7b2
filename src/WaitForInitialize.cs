/*
 * Polls each frame until the tagged level initialization reports it is finished, then moves to the
 * next state.
 */
using UnityEngine;
using System.Collections;

public class WaitForInitialize : GUIInterfaceScreen
{
	protected override void Activate ()
	{
		base.Activate ();
		StartCoroutine("WaitForInit");
	}
	IEnumerator WaitForInit()
	{
		LevelInitialization li = Hierarchy.GetComponentWithTag<LevelInitialization>("LevelInitialization");
		while(!li.Finished)
		{
			yield return null;
		}
		SendEvent("Next");
	}
	
}
