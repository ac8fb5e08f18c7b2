/*
 * Drives the runner's animation clips from its character state through the AnimationPlayer base.
 * Start hooks lane-switch callbacks, waits a frame to force the tube-slide pose if the runner
 * begins in a tube, and then starts an endless per-frame loop. Each loop pass scales run clip
 * speed, plays griever-chase glances, fires transition clips by comparing the previous state with
 * the current one, and blends the three tube-slide loops from analog input. It then cross-fades to
 * the clip for the current state. lastState is updated at the end of each pass, so every
 * comparison in a pass sees the previous frame's state.
 */
using System.Collections;
using UnityEngine;
using MazeMovement;

namespace MazeMovement {
    public class RunnerAnimator : AnimationPlayer {
        [SerializeField] private CharacterStateProvider targetState;
        [SerializeField]
        private float minFallDistance = 0.5f;
        [SerializeField] private HorizontalAnalogInput analogInput;
        [SerializeField] private MazeView mazeView;
        [SerializeField] private RunnerConfiguration config;

        /// <summary>
        /// Latched once the fall clip starts, so it keeps playing for the rest of the fallingDown
        /// state even if ground comes back within range.
        /// </summary>
        private bool playingFallAnimation = false;

        /// <summary>
        /// Created on entering a tube slide; its progress scales all three slide-loop weights.
        /// </summary>
        private Timer tudeSlideWeightTimer;

        private GrieverChaseController grieverChase;
        /// <summary>
        /// Checked as a bool before each glance; every check that passes starts a new two-second
        /// timer.
        /// </summary>
        private Timer grieverChaseLookTimer;

        /// <summary>
        /// Runs as a coroutine. Yielding on the forced-slide coroutine holds Start until that
        /// routine finishes, so Animate only begins after any forced tube pose. Animate is started
        /// by name, so it can also be stopped by name.
        /// </summary>
        private IEnumerator Start() {
            grieverChase = Hierarchy.GetComponentWithTag<GrieverChaseController>("GrieverChaseController");

            // A positive dir picks the right-hand clip. Sliding is checked first, then stumbling
            // during an active griever chase, then the plain lane switch.
            mazeView.onLaneSwitched += (dir =>
            {
                if (targetState.state == CharacterState.sliding)
                {
                    CrossFadeAnimation(dir > 0 ? "SwitchLaneSliding_Right" : "SwitchLaneSliding_Left");
                }
                else
                {
                    if (mazeView.GrieverChaseActive && targetState.state == CharacterState.stumbling)
                    {
                        CrossFadeAnimation(dir > 0 ? "SwitchLaneStumble_Right" : "SwitchLaneStumble_Left");
                    }
                    else
                    {
                        CrossFadeAnimation(dir > 0 ? "SwitchLane_Right" : "SwitchLane_Left");
                    }
                }
            });

            // Dirty fix to prevent tube slide from being loong af
            // Wait for one frame before setting the weight for the tube slide

            yield return ForceSlideIftube();

            // Start the animation loop
            StartCoroutine("Animate");
        }

        Coroutine ForceSlideIftube() {
            return StartCoroutine("ForceSlideImpl");
        }

        /// <summary>
        /// The first yield gives other components a frame to set the initial state. In a tube, the
        /// centre loop gets full weight and both side loops none. The extra yield delays the main
        /// loop by one more frame.
        /// </summary>
        IEnumerator ForceSlideImpl() {
            yield return null;
            if (targetState.state == CharacterState.tubeSliding) {
                EnableAnimation("SlideLoop");
                EnableAnimation("SlideLoop_Left");
                EnableAnimation("SlideLoop_Right");

                SetWeight("SlideLoop", 1);
                SetWeight("SlideLoop_Left", 0);
                SetWeight("SlideLoop_Right", 0);

                Blend("SlideLoop", 1);

                yield return null;
                
            }
        }

        const float TUBE_SLIDE_EASE_TIME = 0.20F;
        IEnumerator Animate()
        {
            var lastState = targetState.state;
            while (true)
            {
                yield return null;
                // A run speed of 10 gives factor 1 and 12 gives 1.2; anything from 15 up is capped
                // at 1.5.
                float animSpeed = Mathf.Min(config.runningAndSprintSpeed / 10, 1.5F);
                properties.MultiplyAnimSpeed(animSpeed, "Running");
                properties.MultiplyAnimSpeed(animSpeed, "BoostRunning");

                DoGrieverChaseLookAnimations();

                // Folowing code plays the falloff transition animations when the state changes
                if (lastState == CharacterState.runningWallRight && targetState.state != CharacterState.runningWallRight)
                {
                    CrossFadeAnimation("WallrunJumpOff_Right_Transition");
                }

                if (lastState == CharacterState.runningWallLeft && targetState.state != CharacterState.runningWallLeft)
                {
                    CrossFadeAnimation("WallrunJumpOff_Left_Transition");
                }

                // Following code manages state transitions into stumbling and into and out of tube sliding
                if (targetState.state == CharacterState.stumbling && lastState != CharacterState.stumbling)
                {
                    if (mazeView.GrieverChaseActive)
                    {
                        CrossFadeAnimation("Stumble_GrieverChase", 0.1F);
                    }
                    else {
                        CrossFadeAnimation("Stumble_Forwards");
                        QueueAnimation("Stumble_Forwards_Loop");
                    }
                }
                else if (targetState.state == CharacterState.tubeSliding && lastState != CharacterState.tubeSliding)
                {
                    // The weights start at zero and rise over 0.2 s; the three loops are enabled
                    // here and weighted below.
                    tudeSlideWeightTimer = new Timer(TUBE_SLIDE_EASE_TIME);
                    EnableAnimation("SlideLoop");
                    EnableAnimation("SlideLoop_Left");
                    EnableAnimation("SlideLoop_Right");
                }
                else if (targetState.state != CharacterState.tubeSliding && lastState == CharacterState.tubeSliding)
                {
                    StopAnimation("SlideLoop");
                    StopAnimation("SlideLoop_Left");
                    StopAnimation("SlideLoop_Right");
                }

                // Folowing code blends the slide animations toward left or right during tubeslide
                if (targetState.state == CharacterState.tubeSliding) {
                    animation.SyncLayer(14);
                    // Cubing keeps the sign and softens small inputs: 0.5 becomes 0.125, while ±1
                    // stays ±1. The pair (|v|, 1 − |v|) is normalized rather than summed to 1, so
                    // v = 0.125 gives about (0.141, 0.990).
                    float v = Mathf.Pow(analogInput.Value, 3);
                    var weights = new Vector3(Mathf.Abs(v), 1 - Mathf.Abs(v), 0).normalized;
                    // Positive input weights the clip named Left and negative input the clip named
                    // Right. z is always 0, so the opposite side loop is silenced.
                    if (v >= 0) {
                        SetWeight("SlideLoop_Left",  weights.x * tudeSlideWeightTimer.progress);
                        SetWeight("SlideLoop",       weights.y * tudeSlideWeightTimer.progress);
                        SetWeight("SlideLoop_Right", weights.z * tudeSlideWeightTimer.progress);
                    }
                    else {
                        SetWeight("SlideLoop_Left",  weights.z * tudeSlideWeightTimer.progress);
                        SetWeight("SlideLoop",       weights.y * tudeSlideWeightTimer.progress);
                        SetWeight("SlideLoop_Right", weights.x * tudeSlideWeightTimer.progress);
                    }
                }

                // Leaving fallingDown clears the latch so the next fall checks ground clearance
                // again.
                if (targetState.state != CharacterState.fallingDown) {
                    playingFallAnimation = false;
                }
                /* Play the actual animation, happens every frame */
                if (lastState == CharacterState.intro && targetState.state != CharacterState.intro)
                {
                    // On leaving the intro, StartRun fades out and Running starts at full weight
                    // from time 0.
                    Blend("StartRun", 0, 0.05F);
                    SetWeight("Running", 1);
                    SetTime("Running", 0);
                }
                switch (targetState.state)
                {
                case CharacterState.intro:
                    CrossFadeAnimation("StartRun", 0F);
                    break;
                case CharacterState.stungDeath:
                    CrossFadeAnimation("GrieverSting_Middle", 0F);
                    break;
                case CharacterState.corneringLeft:
                    CrossFadeAnimation("Turn_Left_Single");
                    break;
                case CharacterState.corneringRight:
                    CrossFadeAnimation("Turn_Right_Single");
                    break;
                case CharacterState.runningWallRight:
                    // Rewinding and queuing only on entry lets the loop clip follow the transition
                    // instead of restarting it every frame.
                    if (lastState != CharacterState.runningWallRight) {
                        animation.Rewind("WallrunJumpOn_Right_Transition");
                        CrossFadeAnimation("WallrunJumpOn_Right_Transition");
                        QueueAnimation("Wallrun_Right_Loop");
                    }
                    break;
                case CharacterState.runningWallLeft:
                    if (lastState != CharacterState.runningWallLeft) {
                        animation.Rewind("WallrunJumpOn_Left_Transition");
                        CrossFadeAnimation("WallrunJumpOn_Left_Transition");
                        QueueAnimation("Wallrun_Left_Loop");
                    }
                    break;
                case CharacterState.jumpingUpWallrunLeft:
                    if (lastState != CharacterState.jumpingUpWallrunLeft) {
                        animation.Rewind("WallrunJumpOff_LeftMiddleLane_Transition");
                        CrossFadeAnimation("WallrunJumpOff_LeftMiddleLane_Transition");
                    }
                    break;
                case CharacterState.jumpingUpWallrunRight:
                    if (lastState != CharacterState.jumpingUpWallrunRight) {
                        animation.Rewind("WallrunJumpOff_RightMiddleLane_Transition");
                        CrossFadeAnimation("WallrunJumpOff_RightMiddleLane_Transition");
                    }
                    break;
                case CharacterState.jumpingUp:
                    if (lastState != CharacterState.jumpingUp) {
                        animation.Rewind("JumpForward");
                    }
                    // JumpForward is rewound only on entry but cross-faded on every frame the
                    // state lasts.
                    CrossFadeAnimation("JumpForward");
                    break;
                case CharacterState.slipperySlopeUp:
                    CrossFadeAnimation("SlipperySlope_Uphill_Loop");
                    break;
                case CharacterState.slipperySlopeDown:
                    CrossFadeAnimation("SlipperySlope_Downhill_Loop");
                    break;
                case CharacterState.sprinting:
                    // Copying normalizedTime keeps the stride phase across the run/sprint swap:
                    // Running at 0.5 starts BoostRunning at 0.5.
                    if (lastState == CharacterState.running) {
                        animation["BoostRunning"].normalizedTime = animation["Running"].normalizedTime;
                    }
                    CrossFadeAnimation("BoostRunning");
                    break;
                case CharacterState.running:
                    if (lastState == CharacterState.sprinting) {
                        animation["Running"].normalizedTime = animation["BoostRunning"].normalizedTime;
                    }
                    CrossFadeAnimation("Running");
                    break;
                case CharacterState.sliding:
                    CrossFadeAnimation("Slide");
                    break;
                case CharacterState.sideways:
                    CrossFadeAnimation("Sideways");
                    break;
                case CharacterState.idle:
                    CrossFadeAnimation("Idle");
                    break;
                case CharacterState.fallingDown:
                    // Once latched, the fall clip skips the raycast; otherwise it starts only when
                    // nothing is hit within minFallDistance below the runner.
                    if (playingFallAnimation || !Physics.Raycast(transform.position, -Vector3.up, minFallDistance)) {
                        CrossFadeAnimation("FallDown", 0.25F);
                        playingFallAnimation = true;
                    }
                    break;
                }

                // Sets the last state to what state we were previously at
                lastState = targetState.state;
            }
        }

        /// <summary>
        /// Hang-back mode plays a backward look. Attack mode glances only from lane id 0 toward an
        /// indicated lane id of -1 or 1. The timer restarts even when no clip is chosen.
        /// </summary>
        void DoGrieverChaseLookAnimations() {
            if (grieverChase.Griever != null) {
                if (grieverChaseLookTimer) {
                    return;
                }
                grieverChaseLookTimer = new Timer(2);
                switch (grieverChase.Griever.Mode)
                {
                    case GrieverController.GrieverMode.HangBack:
                        CrossFadeAnimation("RunningLookBackwards");
                        break;
                    case GrieverController.GrieverMode.Attack:
                        if (grieverChase.Griever.IndicatorLane != null) {
                            if (mazeView.currentLane.id == 0) {
                                if (grieverChase.Griever.IndicatorLane.Value.id == -1) {
                                    CrossFadeAnimation("RunLookToTail_Left_Single");
                                }
                                if (grieverChase.Griever.IndicatorLane.Value.id == 1) {
                                    CrossFadeAnimation("RunLookToTail_Right_Single");
                                }
                            }
                        }
                        break;
                }
            }
        }
    }
}
