/*
 * Loads the next scene in two steps. PreloadScene picks a scene and starts loading it with
 * activation held back, and OpenScene then lets it activate. Each instance allows only one load,
 * and OpenScene needs PreloadScene to have been called first.
 */
using UnityEngine;
using System.Collections;
using MazeRunner;

public class SceneLoader : MonoBehaviour
{
	#region Fields
	[SerializeField]
	private string gladeScene = "Glade";
	[SerializeField]
	private string runnerScene = "Runner";
	
	private AsyncOperation asyncLoad;
	[SerializeField]
	private Level tutorial;
	#endregion
	/// <summary>
	/// Inits loading of the next scene and returns a coroutine when done
	/// </summary>
	public Coroutine PreloadScene()
	{
		if(asyncLoad != null)
		{
			throw new System.Exception("Already loading a scene");
		}
		
		// Without a tutorial level the runner scene is used. With one, the glade is used, unless
		// the tutorial has no wins yet; then the tutorial is selected and the runner scene opens.
		string scene = tutorial == null ? runnerScene : gladeScene;
		if(tutorial)
		{
			LevelData data = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), tutorial);
			if(data.numberOfWins < 1)
			{
				scene = runnerScene;
				LevelSelection.SelectLevel(tutorial);
			}
		}
		
		return StartCoroutine(Preload(scene));
	}
	
	private IEnumerator Preload(string scene)
	{
		asyncLoad = Application.LoadLevelAsync(scene);
		asyncLoad.allowSceneActivation = false;
		
		// While allowSceneActivation is false, Unity holds the reported progress at 0.9, so
		// reaching 0.9 means loading has finished.
		while(asyncLoad.progress<0.9f)
		{
			yield return null;
		}
		
		yield break;
	}

	/// <summary>
	/// Starts the preloaded scene
	/// </summary>
	public void OpenScene()
	{
		if(asyncLoad == null)
		{
			throw new System.Exception("Please preload the scene before staring the glade.");
		}
		
		asyncLoad.allowSceneActivation = true;
	}
}
