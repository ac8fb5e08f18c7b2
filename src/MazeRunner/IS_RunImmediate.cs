/*
 * On activation, waits for the tagged LevelInitialization to finish, fades the screen out, selects
 * the current user's saved level and sends "Next". It also sets the static flag on
 * IS_GladeOverview that asks for a return to the glade after the run.
 */
using System.Collections;
using UnityEngine;

namespace MazeRunner
{
	public class IS_RunImmediate : GUIInterfaceScreen
	{
		[SerializeField]
		private AreaLibrary areaLibrary;
		
		protected override void Activate()
		{
			base.Activate();
			
			StartCoroutine(RunLevel());
			
			IS_GladeOverview.ReturnToGladeAfterRun = true;
		}
		
		private IEnumerator RunLevel()
		{
			LevelInitialization li = Hierarchy.GetComponentWithTag<LevelInitialization>("LevelInitialization");
			// Polls once per frame, so the fade and level selection never begin before
			// initialization reports that it is finished.
			while (!li.Finished) {
				yield return null;
			}
			yield return NGUIFader.FadeAlpha(1, 0.35f, true);
			// The level comes from the saved player data for the current user, not from any
			// earlier selection.
			PlayerData playerData = SaveState.LoadPlayerData(SaveState.GetCurrentUserID());
			LevelSelection.SelectLevel(playerData.CurrentLevel);
			SendEvent ("Next");
		}
	}
}
