/*
 * Keeps the skip button disabled, with its label transparent, until the first mouse click, space
 * key or touch, then plays its show animation, enables it and hooks OnClick. A click skips the
 * cutscene through CinematicFlow and plays the animation backwards to hide the button. Update
 * disables itself on that first input, so the show runs only once.
 */
using System.Collections;
using UnityEngine;

public class SkipIntroductionButton : MonoBehaviour {

    [SerializeField]
    private CinematicFlow flow;
    [SerializeField]
    private UIButton button;
    [SerializeField]
    private UIAnimationPlayer animationPlayer;
    
    void Awake () {
        button.GetComponentInChildren<UILabel>().alpha = 0f;
        button.RequestDisable(this);
    }

    void OnClick () {
        flow.SkipCutscene();
        HideButton();
    }

    Coroutine ShowButton()
    {
        return StartCoroutine("DoShowButton");
    }
    
    Coroutine HideButton () {
        return StartCoroutine("DoHideButton");
    }

    IEnumerator DoShowButton () {
        // The click handler is attached only after the show animation finishes, so presses during
        // it do nothing.
        yield return PlayAnimation(UIAnimationPlayer.PlayDirection.Forward);
        button.ReleaseDisable(this);
        button.onClick += OnClick;
    }

    IEnumerator DoHideButton() {
        // Unhooked before the hide animation, so a second click during it cannot call SkipCutscene
        // again.
        button.onClick -= OnClick;
        button.RequestDisable(this);
        yield return PlayAnimation(UIAnimationPlayer.PlayDirection.Backward);
    }

    YieldInstruction PlayAnimation(UIAnimationPlayer.PlayDirection playDirection) {
        animationPlayer.SetPlayDirection(playDirection);
        return animationPlayer.Play(true);
    }

    void SkipCutscene() {
        flow.SkipCutscene();
    }

    void Update () {
        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown("space") || Input.touchCount > 0) {
            enabled = false;
            ShowButton();
        }
    }
}
