/*
 * Tracks the player's progress through the maze and drives segment streaming. Initialize binds the
 * player's MazeView and RunnerConfiguration and starts two coroutines. UpdateMaze follows segment
 * changes, keeps the current segment and the two before it, and passes the trailing pair to
 * MazeCreator.MoveToSegment. UpdateCharacterDistance sums frame-to-frame movement and raises a
 * DistanceRunEvent every 10 units. Update blends environment themes along the current path and
 * accumulates game time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MazeMovement;
using MazeRuntime;

public class MazeUpdater : MonoBehaviour 
{
	private const float DISTANCE_UPDATE_FREQUENCY = 10; // how often to report the distance travelled

	private MazeCreator mazeCreator;
	private RunnerConfiguration runnerConfig;
	
	public Segment _currentPlayerSegment;
	private Segment oneSegBehind;
	private Segment twoSegBehind;
	private bool grieverWasActive; // was the griever active at the previous segment change
	private Segment respawnSeg; // non-null if the player is on a path that respawned them previously

	public Segment currentPlayerSegment
	{
		get
		{
			return _currentPlayerSegment;
		}
		
		private set
		{
			_currentPlayerSegment = value;

			if(_currentPlayerSegment != null)
			{
				// Each non-null assignment broadcasts the segment's entry distance as progress.
				GlobalEvents.Invoke (new RunnerProgressUpdateEvent(_currentPlayerSegment.entryDistance));
			}
		}
	}
	
	public Segment respawnSegment
	{
		// Falls back to the previous segment until respawnSeg has been recorded by a segment
		// change outside a griever chase.
		get { return this.respawnSeg ?? this.oneSegBehind; }
	}
	
	public SegmentPath currentPlayerPath
	{
		get
		{
			return view == null ? null : view.currentPath;
		}
	}
	public float currentPlayerTime
	{
		get
		{
			return view == null ? 0 : view.currentPathTime;
		}
	}
	
	private int _lastSpeedSample = -1;

	private float _curPlayerSpeed;
	public float currentPlayerSpeed
	{
		get
		{
			if(runnerConfig == null) return 0;

			// Runner speed is read at most once per frame; later reads in the same frame return
			// the cached value.
			if(Time.frameCount != _lastSpeedSample) {
				_lastSpeedSample = Time.frameCount;
				_curPlayerSpeed = runnerConfig.runningAndSprintSpeed;
			}

			return _curPlayerSpeed;
		}
	}

	public float playerTimeAid
	{
		get
		{
			return runnerConfig == null ? 0 : runnerConfig.characterTimeAid;
		}
	}
	
	private int _lastSpeedWithoutSprintSample = -1;

	private float _curPlayerSpeedWithoutSprint;
	public float currentPlayerSpeedWithoutSprint
	{
		get
		{
			if(runnerConfig == null) return 0;

			if(Time.frameCount != _lastSpeedWithoutSprintSample) {
				_lastSpeedWithoutSprintSample = Time.frameCount;
				_curPlayerSpeedWithoutSprint = runnerConfig.runningSpeed;
			}

			return _curPlayerSpeedWithoutSprint;
		}
	}

	private MazeView view;

	private float lastUpdate = 0;
	public float distanceRun {get; private set;}
	private float gameTime;

	private EnvironmentSettings _envSettings;
	private EnvironmentSettings envSettings {
		get {
			if(_envSettings == null) {
				_envSettings = Hierarchy.GetComponentWithTag<EnvironmentSettings>();
			}
			return _envSettings;
		}
	}

	public void ResetGameTime()
	{
		gameTime = 0;
	}

	private void Update()
	{
		if(view != null)
		{
			// Blending needs a next segment; the blend factor is the player's time along the
			// current path.
			if(view.currentPath != null && view.currentPath.connectedSegment != null) {
				envSettings.SetBlend(
					view.currentSegment.theme, 
					view.currentPath.connectedSegment.theme, 
					view.currentPathTime
					);
			}
			gameTime += Time.deltaTime;
		}
	}
	
	public void Initialize(MazeCreator creator, GameObject player)
	{
		// Stopping earlier coroutines lets Initialize run again without leaving duplicate loops.
		StopAllCoroutines();
		
		mazeCreator = creator;
		view = player.GetComponent<MazeView>();
		runnerConfig = view.GetComponent<RunnerConfiguration>();
		
		envSettings.SetLightSetup();
		
		StartCoroutine("UpdateMaze");
		StartCoroutine("UpdateCharacterDistance");
	}
	
	IEnumerator UpdateCharacterDistance()
	{
		while(true)
		{
			while(!view) yield return null;
			
			Vector3 lastPos = view.transform.position;
			yield return null;
			// This uses Unity's destroyed-object check, so the inner loop ends when the player
			// object is destroyed and the outer loop resumes waiting.
			while(view)
			{
				Vector3 pos = view.transform.position;
				distanceRun += ( pos - lastPos ).magnitude;

				// With a threshold of 10, going from 0 to 10.4 raises an event with total 10.4 and
				// delta 10.4, and lastUpdate becomes 10.4.
				if(distanceRun - lastUpdate > DISTANCE_UPDATE_FREQUENCY)
				{
					GlobalEvents.Invoke (new DistanceRunEvent(distanceRun, distanceRun - lastUpdate));
					lastUpdate = distanceRun;
				}

				lastPos = pos;
				yield return null;
			}
			yield return null;
		}
	}
	
	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		if(twoSegBehind != null) 
		{
			Gizmos.DrawSphere(twoSegBehind.transform.position, 5);
		}
		Gizmos.color = Color.green;
		if(oneSegBehind != null) 
		{
			Gizmos.DrawSphere(oneSegBehind.transform.position, 5);
		}
		Gizmos.color = Color.blue;
		if(currentPlayerSegment != null) 
		{
			Gizmos.DrawSphere(currentPlayerSegment.transform.position, 5);
		}
	}

	IEnumerator UpdateMaze()
	{
		twoSegBehind = mazeCreator.startSegment;

		if(grieverWasActive) 
		{
			// if the griever was active, skip the logic and start the creation of everything after the start segment immediately (as they haven't been created)
			oneSegBehind = view.currentSegment;
		}

		// On a first start, this waits until the player leaves the start segment, then until they
		// leave the next one, before the streaming loop begins.
		if ( oneSegBehind == null ) 
		{
			oneSegBehind = view.currentSegment;
			currentPlayerSegment = view.currentSegment;
			while( view.currentSegment == twoSegBehind ) 
			{
				yield return null;
			}
			oneSegBehind = view.currentSegment;
		} 
			
		currentPlayerSegment = view.currentSegment;
		while( view.currentSegment == oneSegBehind ) 
		{
			yield return null;
		}
		
		currentPlayerSegment = view.currentSegment;
		
		while(true)
		{
			while ( currentPlayerSegment == view.currentSegment )
			{
				yield return null;
			}
			// After a segment change, the coroutine ends if the segment being left was null.
			if ( currentPlayerSegment == null ) yield break;

			// During a griever chase, twoSegBehind stays fixed, only oneSegBehind advances, and
			// respawnSeg is not updated.
			if (view.GrieverChaseActive)
			{
				grieverWasActive = true;
				oneSegBehind = currentPlayerSegment;
				currentPlayerSegment = view.currentSegment;
				
				mazeCreator.MoveToSegment ( twoSegBehind, oneSegBehind, LevelSelection.currentLevelData);
			}
			else
			{
				// When a chase ends, the trailing segment resets to the start segment instead of
				// shifting forward.
				if(grieverWasActive)
				{
					grieverWasActive = false;
					twoSegBehind = mazeCreator.startSegment;
				}
				else
				{
					twoSegBehind = oneSegBehind;
				}
				
				oneSegBehind = currentPlayerSegment;

				// From here on, respawnSegment returns the segment just left.
				respawnSeg = currentPlayerSegment;
				
				currentPlayerSegment = view.currentSegment;
				
				mazeCreator.MoveToSegment (twoSegBehind, oneSegBehind, LevelSelection.currentLevelData);
			}
			
			yield return null;
		}
	}
}
