/*
 * Base screen that builds a level. Activate finds the maze creator, updater and character spawner
 * by tag and starts WaitForInit. WaitForInit removes any leftover ragdoll, runs PreMazeCreation,
 * rebuilds the maze from the current level, spawns the player at StartSegment and hands maze and
 * player to the updater. It then awaits PreGamePhase and sends "Next". Subclasses change steps
 * through the virtual hooks.
 */
using UnityEngine;
using System.Collections;
using MazeRuntime;

public class MazeInitializationScreen : GUIInterfaceScreen
{
  protected MazeCreator    mazeCreator;
  protected MazeUpdater    mazeUpdater;
  protected CharacterSpawner characterSpawner;

  GameObject ragdoll;

  protected override void Awake()
  {
    base.Awake();
    // Keeps the latest ragdoll reported before or during this screen so WaitForInit can destroy
    // it.
    GlobalEvents.Subscribe<RagdollSpawnedEvent>(OnRagdollEvent, false);
  }

  protected virtual void OnDestroy()
  {
    GlobalEvents.Unsubscribe<RagdollSpawnedEvent>(OnRagdollEvent);
  }

  void OnRagdollEvent(RagdollSpawnedEvent evt) { ragdoll = evt.ragdoll; }

  protected override void Activate()
  {
    base.Activate();

    IS_GladeNavigator.DumpMemoryDebug();

    mazeCreator = Hierarchy.GetComponentWithTag<MazeRuntime.MazeCreator>("MazeCreator");
    mazeUpdater = Hierarchy.GetComponentWithTag<MazeUpdater>("MazeCreator");
	  characterSpawner = Hierarchy.GetComponentWithTag<CharacterSpawner>("CharacterSpawner");

    StartCoroutine("WaitForInit");
  }
  protected virtual Coroutine InitializeMaze()
  {
    mazeUpdater.ResetGameTime();
    return StartCoroutine("InitializeMazeImpl");
  }
  private IEnumerator InitializeMazeImpl()
  {
    mazeCreator.Clear();
    yield return mazeCreator.Initialize((RuntimeSegmentData)LevelSelection.currentLevel, LevelSelection.currentLevelData);
  }
  protected virtual Coroutine PreGamePhase()
  {
    return null;
  }
  protected virtual void PreMazeCreation()
  {

  }
  protected virtual Coroutine InitializePlayer(Segment s)
  {
    return characterSpawner.Initialize(s);
  }
  protected virtual Segment StartSegment()
  {
    return mazeCreator.startSegment;
  }

  private IEnumerator WaitForInit()
  {
    // The ragdoll left from a previous run is removed before a new maze is built.
    if(ragdoll) Destroy(ragdoll);
    PreMazeCreation();
    yield return InitializeMaze();
	  
	  // An override may return null, in which case player setup is not waited on.
	  var initializePlayerCoroutine = InitializePlayer(StartSegment());
	  if (initializePlayerCoroutine != null)  {
      yield return initializePlayerCoroutine;
    }

    mazeUpdater.Initialize(mazeCreator, characterSpawner.currentPlayer);

    // Yielding the base null return just skips a frame before "Next".
    yield return PreGamePhase();

    SendEvent("Next");
  }
}
