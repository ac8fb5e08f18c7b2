/*
 * Level-start screen built on MazeInitializationScreen's setup sequence. PreMazeCreation raises a
 * pre-creation event and picks a random objective, and PreGamePhase runs ShowIntro. ShowIntro
 * freezes time while the intro messages show, holds player movement, announces the objective,
 * plays the intro animation and cutscene for 2.82 seconds, then restores movement. Deactivation
 * raises RunnerBeginEvent, and destruction clears the objective.
 */
using UnityEngine;
using System.Collections;

public class InitializeState : MazeInitializationScreen
{
  [SerializeField] private UIAnimationPlayer uiAnimation;
  
  [SerializeField] private GenericCutscene introCutscene;
  
  [SerializeField] private UIPanel labelPanel;
  [SerializeField] private UILabel    levelLabel;
  [SerializeField] private UILabel    sectionLabel;

  [SerializeField] private MessageHook[] messages;
  
  private LevelObjective currentObjective;
  
  public LevelObjective CurrentObjective { get { return currentObjective; } }
  
  protected void OnEnable()
  {    
    levelLabel.SetParameter("LEVEL", new UnlocalizedStringItem(LevelSelection.currentLevelData.level.LevelName.Value, StringItem.Effect.NoEffect));

    sectionLabel.text = (StringItem)LevelSelection.CurrentlySelectedArea.AreaName;
    
    // UI alpha starts at 0 immediately so nothing shows before the intro fades in.
    NGUIFader.FadeAlpha(0.0f, 0.0f, true); // Start of with alpha = 0
    CameraFader.Fade(CameraFader.Type.Game, 1.0f, 0.0f);
  }
  
  protected override Coroutine PreGamePhase()
  {
    return StartCoroutine(ShowIntro());
  }

  protected override void PreMazeCreation()
  {
    GlobalEvents.Invoke<PreMazeCreationEvent>(new PreMazeCreationEvent());
    
    var objectiveCreator = LevelObjectiveCreator.Create(LevelSelection.currentLevel);
    // Random may give null; then nothing is tracked, no objective popup is sent and OnDestroy has
    // nothing to clear.
    currentObjective = objectiveCreator.Random();
    
    if (currentObjective != null)
    {
      Debug.Log("Created objective: " + currentObjective.GetType());
      currentObjective.Track();
    }
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    if(currentObjective != null)
      currentObjective.Clear();
  }
  
  private IEnumerator ShowIntro()
  {
    // A zero time modifier keyed by this screen freezes game time until the messages finish.
    TimeManager.AddTimeModifier(this, 0.0f);
    
    bool displaying = false;
    MessageHookUtils.DisplaySequentially(messages,
      () => { displaying = true; },
      () => { displaying = false; });

    while (displaying)
      yield return null;


    TimeManager.RemoveTimeModifier(this);
    var traveller = characterSpawner.currentPlayer.GetComponent<MazeMovement.MazeTraveller>();
    var stateProvider = characterSpawner.currentPlayer.GetComponent<MazeMovement.CharacterStateProvider>();

    // Disable movement briefly (off next frame)
    traveller.enabled = false;
    yield return null;
    
    // Send popup event off next frame as well after init complete so minimap has time to redraw with right zoom.
    // Also has to live on after this state is destroyed
    if(currentObjective != null)
      GlobalEvents.Invoke<ReadyForObjectivePopupEvent>(new ReadyForObjectivePopupEvent(currentObjective));

    // Signal start of intro
    stateProvider.intro = true;
    yield return null;

    CameraFader.Fade(CameraFader.Type.Game, 0.0f, 0.35f);
    
    uiAnimation.Play(rewindWhenFinished: true);

    introCutscene.Play(stashCamera: true);

    // 2.82 seconds is how long movement stays disabled while the intro animation and cutscene run.
    Timer introTimer = new Timer(2.82f);
    while (introTimer)
    {
      yield return null;
    }

    // Moves the label panel under the nearest UICamera above this screen, taking it out of this
    // screen's hierarchy.
    labelPanel.gameObject.transform.parent = Hierarchy.GetComponentInParents<UICamera>(transform).gameObject.transform;

    // Re-enable movement after intro
    traveller.enabled = true;
    
    stateProvider.intro = false;
  }

  protected override void Deactivate()
  {
    base.Deactivate();
    
    // Begin runner
    GlobalEvents.Invoke<RunnerBeginEvent>(new RunnerBeginEvent(LevelSelection.CurrentlySelectedArea, LevelSelection.currentLevelData, LevelSelection.currentLevelData.numberOfTries));
  }
}
