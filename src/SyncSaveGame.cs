/*
 * An Initializer whose Initialize and Sync both start the same coroutine by name. The coroutine
 * waits one frame and then sets Finished. On application quit it saves to PlayerPrefs again and
 * calls FlushToServer.
 */
using UnityEngine;
using System.Collections;

public class SyncSaveGame : Initializer
{
	bool done = false;

	public override bool Finished {
		get { 
			return done;
		}
	}	

	[SerializeField] GameObject popupPanel;
	[SerializeField] UIButton serverButton;
	[SerializeField] UIButton localButton;
	 
	public override Coroutine Initialize ()
	{
		return StartCoroutine("SyncImpl");
	}
	
	public Coroutine Sync()
	{
		return StartCoroutine("SyncImpl");
	}

	void OnApplicationQuit()
	{
		// Save game is already saved to prefs, but do one more time.
		SaveImplementation.Save ();
		SaveImplementation.FlushToServer();
	}

	IEnumerator SyncImpl ()
	{
		yield return null;
		done = true;
	}

	enum Result
	{
		NONE,
		SERVER,
		LOCAL
	}
}
