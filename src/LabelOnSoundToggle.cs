/*
 * Shows a brief label whenever the audio option's mode changes. Update compares the current mode
 * with a cached copy every frame. On a change it restarts DisplayMode, which picks the matching
 * label, shows the panel, plays its animation and hides the panel again. OnEnable hides the panel
 * and caches the mode, so enabling alone does not trigger a display.
 */
using UnityEngine;
using System;
using System.Collections;

public class LabelOnSoundToggle : MonoBehaviour
{
  [Serializable]
  public class SoundModeToString
  {
    [SerializeField] private Options.AudioMode.Mode mode;
    [SerializeField] private SerializedString labelText;

    public Options.AudioMode.Mode Mode { get { return mode; } }
    public SerializedString LabelText { get { return labelText; } }
  }

  [SerializeField] private SoundModeToString[] states;

  [SerializeField] private UIAnimationPlayer animationPlayer;
  [SerializeField] private UIPanel panel;
  [SerializeField] private UILabel label;

  private Options.AudioMode.Mode cachedMode;
  private Options.AudioMode.Mode CurrentAudioMode { get { return Options.Manager.Get<Options.AudioMode>().Value; } }

  protected void OnEnable()
  {
    panel.alpha = 0.0f;
    cachedMode = CurrentAudioMode;
  }

  void Update()
  {
    UpdateState();
  }

  void UpdateState()
  {
    if (CurrentAudioMode != cachedMode)
    {
      // Stopping by name cancels a display still in progress, so quick toggles restart the label
      // with the newest mode.
      StopCoroutine("DisplayMode");
      StartCoroutine("DisplayMode", CurrentAudioMode);
    }

    cachedMode = CurrentAudioMode;
  }

  IEnumerator DisplayMode(Options.AudioMode.Mode mode)
  {
    panel.alpha = 0.0f;

    SoundModeToString m2s = null;
    // Has no early exit, so when several entries share a mode the last one wins.
    foreach (var s in states)
    {
      if (s.Mode == mode)
      {
        m2s = s;
      }
    }

    label.text = (StringItem)m2s.LabelText;

    yield return null;

    panel.alpha = 1.0f;
    animationPlayer.SampleBegin();
    yield return animationPlayer.Play(rewindWhenFinished: true);
    panel.alpha = 0.0f;
  }
}
