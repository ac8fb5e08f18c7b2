/*
 * Adds a random positional jitter to the camera pose and eases it out after the shake ends. Shake
 * and stop events are handled only between a runner spawn and that runner's death or this
 * component's disabling. A shake event sets duration and intensity. Update counts the duration
 * down, aiming at a new random point inside a sphere of radius intensity each frame, and otherwise
 * eases the offset back to zero. The pose call only adds the current offset.
 */
using UnityEngine;

public class CameraShake : CameraBehaviour {
    private float duration, intensity;
    private Vector3 lerpPosition;
    private float timer;
    private bool shake;
    /// <summary>
    /// Lerp factor per second. At frame times of 0.02 s or longer, 50 × deltaTime reaches 1 and the
    /// offset jumps straight to its target.
    /// </summary>
    private float smooth = 50f;

    [SerializeField] private Camera camera;
    private Vector3 currentOffset;

    private bool hasSubscribed;

    private void Awake() {
        GlobalEvents.Subscribe<RunnerSpawnedEvent>(HandleOnPlayerSpawned);
    }

    private void OnDestroy() {
        GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(HandleOnPlayerSpawned);
    }

    private void OnDisable() {
        if (hasSubscribed) {
            GlobalEvents.Unsubscribe<RunnerDiedEvent>(HandleOnDied);
            GlobalEvents.Unsubscribe<CameraShakeEvent>(HandleOnCameraShake);
            GlobalEvents.Unsubscribe<CameraShakeStopEvent>(HandleStopShakes);
        }
    }

    private void HandleOnPlayerSpawned(RunnerSpawnedEvent evt) {
        hasSubscribed = true;
        GlobalEvents.Subscribe<RunnerDiedEvent>(HandleOnDied);
        GlobalEvents.Subscribe<CameraShakeEvent>(HandleOnCameraShake);
        GlobalEvents.Subscribe<CameraShakeStopEvent>(HandleStopShakes);
    }

    /// <summary>
    /// Drops the shake handlers so shake events are ignored until the next spawn.
    /// </summary>
    private void HandleOnDied(RunnerDiedEvent evt) {
        hasSubscribed = false;
        GlobalEvents.Unsubscribe<RunnerDiedEvent>(HandleOnDied);
        GlobalEvents.Unsubscribe<CameraShakeEvent>(HandleOnCameraShake);
        GlobalEvents.Unsubscribe<CameraShakeStopEvent>(HandleStopShakes);
        StopShake();
    }

    /// <summary>
    /// Zeroing duration sends the next Update into the decay branch.
    /// </summary>
    private void HandleStopShakes(CameraShakeStopEvent evt) {
        this.duration = 0F;
        this.intensity = 0F;
    }

    private void HandleOnCameraShake(CameraShakeEvent evt) {
        duration = evt.duration;
        intensity = evt.intensity;
        // StopShake only pulls the offset toward zero once; while duration stays positive, the
        // next Update starts shaking.
        StopShake();
    }

    private void Update() {
        // Counts down and clamps at zero so duration never goes negative.
        duration = duration > 0 ? duration - Time.deltaTime : 0;
        if (duration > 0) {
            Shake();
        }
        else {
            currentOffset = Vector3.Lerp(currentOffset, Vector3.zero, smooth * Time.deltaTime);
        }
    }

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning) {
        currentPositioning.position += currentOffset;

        if (Application.isEditor) {
            AddDebug(currentPositioning.position);
        }
        return currentPositioning;
    }

    private void Shake() {
        lerpPosition = Vector3.zero + UnityEngine.Random.insideUnitSphere * intensity;
        currentOffset = Vector3.Lerp(currentOffset, lerpPosition, smooth * Time.deltaTime);
    }

    private void StopShake() {
        lerpPosition = Vector3.zero;
        currentOffset = Vector3.Lerp(currentOffset, lerpPosition, smooth * Time.deltaTime);
    }
}
