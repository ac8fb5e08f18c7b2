/*
 * Pause screen for a run. Activation freezes game time, dims the UI, pauses audio, hides the coin
 * camera, destroys any running countdowns and shows one of three element groups. Continue lifts
 * the time freeze and spawns a fresh countdown. Quit asks for confirmation, fades the panel and
 * ends the run with a quit result. Deactivation releases the dim and audio pause and re-enables
 * the coin camera.
 */
using UnityEngine;
using System.Collections;

using MazeRunner;

using static Localization;
using Goods;

namespace RunnerGame
{
	public class PauseState : GUIInterfaceScreen
	{
		private UIButton continueButton;
		[SerializeField] private UIButton quitButton;
		private AudioChannelManager _channelManager;
		private AudioChannelManager channelManager
		{
			get
			{
				if( _channelManager == null )
				{
					// Found on first use by tag and cached for later calls.
					_channelManager = Hierarchy.GetComponentWithTag<AudioChannelManager>();
				}
				return _channelManager;
			}
		}
		[SerializeField] private UnityEngine.Camera coinCam;
		[SerializeField] private GameObject countDownPrefab;
		
		[SerializeField] private GameObject elements_Tutorial;
		[SerializeField] private GameObject elements_Regular;
		[SerializeField] private GameObject elements_Objectives;
		
		[SerializeField] private UIButton pauseButton;

		private enum PauseStateMode
		{
			Simple = 0,
			Clues,
			Objectives
		}
		
		protected override void Activate()
		{
			base.Activate();
			if (LevelSelection.IsTutorial)
			{
				quitButton.gameObject.SetActive (false);
			}
			else
			{
				quitButton.onClick += OnQuitButton;
			}
			pauseButton.onClick += OnContinue;
			
			// Countdowns already running are removed so none keeps going under the pause;
			// OnContinue creates a new one.
			foreach (MazeCountDown item in Hierarchy.GetComponentsWithTag<MazeCountDown>("CountDown"))
			{
					GameObject.Destroy(item.gameObject);
			}			
			
			// A time modifier of 0 keyed to this screen; only OnContinue removes it.
			TimeManager.AddTimeModifier(this, 0f);
			DimmingApi.RequestDim(this, GetComponentInChildren<UIPanel>(), false);
			
			channelManager.RequestPause(this);
			
			coinCam.enabled = false;

			GetComponent<PauseScreenDisplayObjectives>().enabled = true;
			SetScreenMode();
		}
		
		protected override void Deactivate()
		{
			base.Deactivate();

			quitButton.onClick -= OnQuitButton;
			pauseButton.onClick -= OnContinue;
			GetComponent<PauseScreenDisplayObjectives>().enabled = false;

			DimmingApi.ReleaseDim(this);
			
			channelManager.ReleasePauseRequest(this);
			
			coinCam.enabled = true;
		}

		private void SetScreenMode()
		{
			// All groups are turned off first so exactly one matching group ends up visible.
			elements_Tutorial.SetActive(false);
			elements_Regular.SetActive(false);
			elements_Objectives.SetActive(false);
			
			PauseStateMode mode = GetScreenMode();
			if( mode == PauseStateMode.Simple )
			{
				elements_Tutorial.SetActive(true);
			}
			else if ( mode == PauseStateMode.Clues)
			{
				elements_Regular.SetActive(true);
			} 
			else if (mode == PauseStateMode.Objectives)
			{
				elements_Objectives.SetActive(true);
			}
		}
		
		/// <summary>
		/// Priority order: the tutorial gives Simple, then remaining clues give Clues, then an
		/// active objective gives Objectives, and anything else falls back to Simple.
		/// </summary>
		private PauseStateMode GetScreenMode()
		{
			if (LevelSelection.IsTutorial)
			{
				return PauseStateMode.Simple;
			}
			
			if (GetCluesRemainingInLevel(LevelSelection.currentLevel) > 0)
			{
				return PauseStateMode.Clues;
			}

			InitializeState mmInit = Hierarchy.GetComponentWithTag<InitializeState>("InitializeState");
			if (mmInit.CurrentObjective != null)
			{
				return PauseStateMode.Objectives;
			}
			
			return PauseStateMode.Simple;
		}
		
		private int GetCluesRemainingInLevel(Level level)
		{
			// Clues placed in the level minus the clues this user has saved as picked up; for
			// example 5 placed and 3 collected leaves 2, which selects Clues mode.
			int numClues = level.GetNumberOfObstaclesOfType(WalletHelper.CurrencyTypes.Clue);
			LevelData levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(),level);
			int numPickedUp = levelData.GetNumberOfObjectsPickedup<PickupClue>();
			return numClues - numPickedUp;
		}

		private void OnQuitButton()
		{
			// The button stays disabled while the confirmation popup is open and is re-enabled
			// only if the player declines.
			quitButton.RequestDisable(this);

			GlobalEvents.Invoke<Popups.QuitRunningPopupRequest>(
				new Popups.QuitRunningPopupRequest((r) => OnPopupCallback(r))
				);
		}
		
		private void OnPopupCallback(Popups.ConfirmCancelPopup.Result result)
		{
			result.popup.Remove();
			if (result.result)
			{
				StartCoroutine(FadeAndQuit());
			}
			else
			{
				quitButton.ReleaseDisable(this);
			}
		}
		
		private IEnumerator FadeAndQuit()
		{
			UIPanel myPanel = GetComponentInChildren<UIPanel>();
			Timer t = new Timer(.3f, true);
			while(t)
			{
				// Alpha goes from 1 to 0 over 0.3 seconds; the loop can exit before reaching 0, so
				// it is set to 0 afterwards.
				float alpha = Mathf.Lerp(1f,0f,t.progress);
				myPanel.alpha = alpha;
				yield return null;
			}
			myPanel.alpha = 0f;
			// The run-end event goes out before the state change to Quit.
			GlobalEvents.Invoke<RunnerEndEvent>(new RunnerEndEvent(RunnerEndEvent.RESULT.QUIT, false));
			SendEvent("Quit");
		}

		public void OnContinue()
		{
			TimeManager.RemoveTimeModifier(this);
			SendEvent("Continue");
			MazeCountDown.Create(countDownPrefab, transform.parent);
		}

		protected void OnDestroy()
		{
			// Releases the audio pause if the screen is destroyed while still paused.
			if (channelManager)
			{
				channelManager.ReleasePauseRequest(this);
			}
		}
	}
}
