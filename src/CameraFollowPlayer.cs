/*
 * Computes a third-person camera pose each frame behind the spawned runner, smoothing look height,
 * sprint offset, view direction and field of view toward targets chosen by the runner's state. A
 * spawn event stores the runner's components and sets reset, so the next pose call snaps every
 * smoothed value straight to its target instead of easing. While tube sliding, a blend weight
 * eases the camera toward a pose built from the maze view's frame and rolls it with the analog
 * input. Each call stores its resulting rotation as the starting direction for the next call.
 */
using UnityEngine;

using MazeMovement;

/* Camera behaviour that follows the player and rotates as the player moves around the maze. */
public class CameraFollowPlayer : CameraBehaviour {

    private const float TARGET_BLEND_SPEED = 5f;

    /// <summary>
    /// Degrees per second of turning at a blend factor of 1; GetBlendValue scales the actual rate
    /// down.
    /// </summary>
    public float maxRot = 360;

    public Vector3 lookAt = new Vector3(0, 1.79f, 0);
    public Vector3 slideLookAt = new Vector3(0, 0, 0);
    public Vector3 offset = new Vector3(0, 1.12f, -3.81f);
    public Vector3 addSprintOffset = new Vector3(0, -1.0f, 0);

    public float lookAtSmoothSpeed = 1.0f;
    public float normalFov = 80F;
    public float sprintFov = 100F;
    public float fovLerpSpeed = 1.0F;
    public float sprintOffsetLerpSpeed = 0.5F;
    public float tubeSlideCameraBlend = 0.5F;

    private Transform player;
    private CharacterStateProvider playerState;
    private MazeView view;
    /// <summary>
    /// Null until the first pose call, which seeds it from the incoming rotation.
    /// </summary>
    private Quaternion? lastRotation;
    private Vector3 lastLookAt;
    private Vector3 lastSprintOffset;
    private Vector3 sprintOffset;
    
    /// <summary>
    /// Set on spawn and cleared at the end of the next pose call.
    /// </summary>
    private bool reset;

    private float centerBlend = 0F;
    private HorizontalAnalogInput analog;

    private void Awake() {
        GlobalEvents.Subscribe<RunnerSpawnedEvent>(HandleOnSpawn);
    }

    private void OnDestroy() {
        GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(HandleOnSpawn);
    }

    private void HandleOnSpawn(RunnerSpawnedEvent evt) {
        player = evt.runner.transform;
        view = evt.runner.GetComponent<MazeView>();
        analog = player.GetComponent<HorizontalAnalogInput>();
        playerState = player.GetComponent<CharacterStateProvider>();
        reset = true;
    }

    bool tubeSliding
    {
        get
        {
            return playerState.state == CharacterState.tubeSliding;
        }
    }

    /// <summary>
    /// Turn-speed factor from how aligned two unit directions are. At dot 1 the factor is 0.1. At
    /// dot 0.9, t is 0.8 and the factor is 0.68. Between about 0.16 and 0.85 it clamps to 1. At dot
    /// 0 or below it is 0.1. So nearly aligned and nearly perpendicular or opposite directions turn
    /// slowly.
    /// </summary>
    private float GetBlendValue(Vector3 from, Vector3 to) {
        float dot = Vector3.Dot(from, to);
        
        if(dot >= 0.5F) {
            return Mathf.Clamp01(Mathf.Lerp(3.0F, 0.1F, dot * 2.0F - 1.0F));
        }
        else {
            return Mathf.Clamp01(Mathf.Lerp(0.1F, 3.0F, dot * 2.0F));
        }
    }

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
    {
        // Check player for nullreference
        if (player == null || playerState.won) { return currentPositioning; }

        lastRotation = lastRotation ?? currentPositioning.rotation;

        // Eases at a rate of 4 per second toward tubeSlideCameraBlend while tube sliding and back
        // to 0 otherwise. It lags the state, so the tube branch below needs both the state and a
        // positive blend.
        centerBlend = Mathf.Lerp(centerBlend, (tubeSliding) ? tubeSlideCameraBlend : 0, Time.deltaTime * 4F);

        /* Calculate camera target rotation/position */
        // Look at
        lastLookAt = (reset) ? lookAt : Vector3.Lerp(lastLookAt, (playerState.state == CharacterState.sliding) ? slideLookAt : lookAt, lookAtSmoothSpeed * Time.deltaTime);

        // Position offset based on whether player is sprinting or not
        lastSprintOffset = sprintOffset;
        Vector3 sprintOffsetTarg = (playerState.state == CharacterState.sprinting) ? addSprintOffset : Vector3.zero;
        // The sprint offset eases the same way as the look-at point and snaps on reset.
        sprintOffset = (reset) ? sprintOffsetTarg : Vector3.Lerp(lastSprintOffset, sprintOffsetTarg, sprintOffsetLerpSpeed * Time.deltaTime);

        // CameraPositioning
        var position = offset + sprintOffset;
        // Vector from the offset point, placed in player space, to the player. Its length is the
        // follow distance and its direction the ideal view direction. With the default offset, no
        // sprint and an unscaled player, the length is about 3.97.
        Vector3 targetCameraVector = player.position - player.TransformPoint(position);
        var magnitude = targetCameraVector.magnitude;
        var targetDir = targetCameraVector / magnitude;

        var currentDir = lastRotation.Value * Vector3.forward;

        // Turns from last frame's direction toward the target by at most this frame's blended
        // angle. A maxMagnitudeDelta of 0 keeps the unit length.
        Vector3 dir = (reset)
            ? targetDir
            : Vector3.RotateTowards(currentDir, targetDir, GetBlendValue(currentDir, targetDir) * maxRot * Time.deltaTime * Mathf.Deg2Rad, 0.0F);

        Vector3 lookFrom = player.position;
        Vector3 up = Vector3.zero;

        // Calculate central camera if we're tube sliding
        if (playerState.state == CharacterState.tubeSliding && centerBlend > 0) {
            var viewdata = view.data;
            var mapPosition = viewdata.position;
            var mapRot      = viewdata.forward;
            var mapRight    = viewdata.right;

            // Places the offset's x, y and z along the maze frame's right, Cross(right, forward)
            // and negative forward axes.
            var tubedTargetCameraVector = (position.x) * mapRight + (position.y) * Vector3.Cross(mapRight, mapRot) + (position.z) * -mapRot;

            var tubedMagnitude = tubedTargetCameraVector.magnitude;
            var tubedTargetDir = tubedTargetCameraVector / tubedMagnitude;

            Vector3 tubedDir = (reset)
                ? tubedTargetDir
                : Vector3.RotateTowards(currentDir, tubedTargetDir, GetBlendValue(currentDir, tubedTargetDir) * maxRot * Time.deltaTime * Mathf.Deg2Rad, 0.0F);

            // Direction, distance and pivot each lerp between the follow pose and the tube pose by
            // centerBlend.
            dir = Vector3.Lerp(targetDir, tubedDir, centerBlend);
            magnitude = Mathf.Lerp(magnitude, tubedMagnitude, centerBlend);
            lookFrom = Vector3.Lerp(player.position, mapPosition, centerBlend);

            // Adds a sideways part to the up vector in proportion to the analog input, rolling the
            // camera; an input of 0 gives no roll.
            up = mapRight * analog.Value;
        }

        // Setting values in CameraPositioning
        currentPositioning.position = lookFrom + lastLookAt - dir * magnitude;
        // The pivot is the player or tube position plus the smoothed look-at offset in world axes,
        // pulled back along dir by the distance.
        currentPositioning.rotation = Quaternion.LookRotation(dir, Vector3.up + up);

        var targetFieldOfView = (playerState.state == CharacterState.sprinting) ? sprintFov : normalFov;
        // Without reset, each frame closes fovLerpSpeed × deltaTime of the gap. For example, 1 ×
        // 0.02 moves 80 toward 100 by 2 percent, to 80.4.
        currentPositioning.fieldOfView = (reset) ? targetFieldOfView : Mathf.Lerp(currentPositioning.fieldOfView, targetFieldOfView, fovLerpSpeed * Time.deltaTime);

        reset = false;
        lastRotation = currentPositioning.rotation;
        return currentPositioning;
    }
}
