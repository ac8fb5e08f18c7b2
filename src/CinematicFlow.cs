/*
 * Sequences the cinematic by activating the GameObjects in Scenes one at a time, indexed by
 * SceneNum, each driven by its CinematicEvents. Start hides all scenes and plays the first, then
 * finishes at once if PlayIntroCinematic is false. Each scene's GotoNextScene calls
 * StartNextScene, and after the last scene Finish raises the intro-end and tutorial-loading events
 * and loads NEXT_SCENE. SkipCutscene fades the current scene out and jumps to the last index, so
 * the GotoNextScene at the end of that fade ends the flow.
 */
using UnityEngine;

public class CinematicFlow : MonoBehaviour
{
    public const string SKIP_KEY = "_(&";
    private const string NEXT_SCENE = "GladeLoading";

	public bool PlayIntroCinematic;
	public int SceneNum; 
	public GameObject[] Scenes;
    private bool isSkippable = false;
    private bool skipping;

	public static void SetSkippable() {
        // Stores 1 under SKIP_KEY in PlayerPrefs, so the value persists between runs.
        PlayerPrefs.SetInt(SKIP_KEY, 1);
	}

	// Use this for initialization
	void Start ()
    {
        NGUIFader.FadeAlpha(1f, 0f, true);
        GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.INTRO_START));
		disableAllScenes();
		// Forces the first scene regardless of the inspector value.
		SceneNum = 0;
		StartCurrentScene();
        if (!PlayIntroCinematic)
        {
            Finish();
        }

	}
	
	
	private void disableAllScenes()
	{
		for (int i = 0; i < Scenes.Length; i++)
		{
			if (Scenes[i] != null)
			{
				Scenes[i].SetActive (false);
			}
		}
	}
	
	private void StartCurrentScene()
	{	
		// A null slot is not activated or started.
		if (Scenes[SceneNum] != null)
		{
			Scenes[SceneNum].SetActive (true);
			Scenes[SceneNum].GetComponent<CinematicEvents>().StartScene();	
		}
		
	}
	
	// scripts that want to call "next scene" should use this.
	public void StartNextScene()
	{
		// Hides the finished scene before activating the next, so only one scene is active at a
		// time.
		Scenes[SceneNum].SetActive ( false );

		if ( SceneNum + 1 < Scenes.Length )
		{
			++SceneNum;
			StartCurrentScene();
		}
		else if ( Scenes[SceneNum] == null
			|| SceneNum + 1 >= Scenes.Length )
		{
			Finish();
		}
	}

    void Finish()
    {
        GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.INTRO_END));
        GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.LOADING_TUTORIAL));
        Application.LoadLevel(NEXT_SCENE);
	}

    public void SkipCutscene() {
        // Guard so repeated calls start only one fade-out.
        if (skipping) return;
        skipping = true;
        Scenes[SceneNum].GetComponent<CinematicEvents>().ScreenFadeOut_Exit();
        // With the last index set, the GotoNextScene that follows the fade reaches Finish instead
        // of the next scene.
        SceneNum = Scenes.Length - 1;
    }
}
