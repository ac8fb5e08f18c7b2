/*
 * Positions the camera relative to the runner during a griever chase and picks offsets by the
 * griever's mode. Offsets are kept in the maze view's local frame. In hang-back mode,
 * player-relative offsets are converted into that frame. In attack mode, fixed offsets are used,
 * and the look point shifts sideways toward the player's lane and the indicated attack lane. Both
 * offsets ease toward their targets with SmoothDamp, except on the first call after enabling,
 * which snaps them. The result is converted back to world space for the pose.
 */
using UnityEngine;
using MazeMovement;

public class GrieverChaseCamera : CameraBehaviour
{
    private Transform playerTransform;
    private MazeView playerView;
    private GrieverChaseController controller;

    private Vector3 camOffset;
    private Vector3 camOffsetVelocity;

    private Vector3 lookOffset;
    private Vector3 lookOffsetVelocity;

    [Tooltip("Field of view")]
    [SerializeField] private float fov = 80F;
    [SerializeField, Tooltip("While the griever is in the back position, the camera will look to the a position offset from the player with this offset")]
    private Vector3 hangBackLookOffset = new Vector3(0F, 1.32F, -2F);
    [Tooltip("While the griever is in the back position, the camera position will have this offset from the player.")]
    [SerializeField] private Vector3 hangBackCameraOffset = new Vector3(0.66F, 1.48F, 2.21F);
    [SerializeField, Tooltip("The camera ease time (used for both the camera position and look-at position), high means slower ease and lower means faster ease")]
    private float offsetEaseTime = 8F;
    [SerializeField, Tooltip("While the griever is in attack-mode, the camera will look at the lane the player is walking on. This value controls how much it looks at the player's lane (1 means fully, .5 means half, ect)")]
    private float attackPlayerLookAmount = 0.5F;
    [SerializeField, Tooltip("While the griever is in attack-mode, the camera will look at the lane the player is walking on. This value controls how much it will look at the lane the griever is going to attack (1 means fully, .5 means half, ect)")]
    private float attackLaneLookAmount = 0.5F;
    [Tooltip("While the griever is in attack-mode, this will be the offset for the look-at location.")]
    [SerializeField] private Vector3 attackLookOffset = new Vector3(0F, 1.32F, -2F);
    [Tooltip("While the griever is in attack-mode, this will be the offset for the camera's position")]
    [SerializeField] private Vector3 attackCameraOffset = new Vector3(1.8F, 4.41F, 3.9F);

    /// <summary>
    /// True at start and after each disable, so the first pose after enabling snaps instead of
    /// easing from a stale offset.
    /// </summary>
    private bool reset = true;

    private void Awake() {
        controller = Hierarchy.GetComponentWithTag<GrieverChaseController>("GrieverChaseController");
        GlobalEvents.Subscribe<RunnerSpawnedEvent>(HandleOnSpawn);
    }

    private void OnDisable() {
        reset = true;
    }

    private void OnDestroy() {
        GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(HandleOnSpawn);
    }

    private void HandleOnSpawn(RunnerSpawnedEvent evt) {
        playerTransform = evt.runner.transform;
        playerView = evt.runner.GetComponent<MazeView>();
    }

    public override CameraPositioning GetPositionAndOrientation(CameraPositioning currentPositioning)
    {
        // playerView is assigned together with playerTransform on spawn, so it is usable past this
        // check.
        if (playerTransform == null || controller.Griever == null) {
            return currentPositioning;
        }

        GrieverController griever = controller.Griever;
        PositionProvider.Position playerPosition = playerView.data;

        Vector3 targetDesired;
        Vector3 lookDesired;

        // Takes offsets relative to the player's own transform and re-expresses them in maze-view
        // coordinates, so both modes are smoothed in the same frame.
        if (griever.Mode == GrieverController.GrieverMode.HangBack) {
            Vector3 camTarg = playerTransform.TransformPoint(hangBackCameraOffset);
            Vector3 lookTarg = playerTransform.TransformPoint(hangBackLookOffset);

            targetDesired = playerPosition.InverseTransformPoint(camTarg);
            lookDesired = playerPosition.InverseTransformPoint(lookTarg);
        }
        else // Attack mode
        {
            targetDesired = attackCameraOffset;

            // Example: a player lane offset of 2 with attackPlayerLookAmount 0.5 gives 1. An
            // indicated lane offset of -2 with attackLaneLookAmount 0.5 then lerps that to -0.5.
            float sideLookOffset = playerView.currentLane.offset * attackPlayerLookAmount;

            if (griever.IndicatorLane != null) {
                sideLookOffset = Mathf.Lerp(sideLookOffset, griever.IndicatorLane.Value.offset, attackLaneLookAmount);
            }

            // The sideways shift runs along the maze frame's x axis before attackLookOffset is
            // added.
            lookDesired = Vector3.right * sideLookOffset + attackLookOffset;
        }

        if (reset) {
            camOffset = targetDesired;
            lookOffset = lookDesired;
            reset = false;
        } else {
            // The smoothing time is offsetEaseTime scaled by frame time, so it shrinks at higher
            // frame rates; at 60 fps, 8 × 0.0167 is about 0.13 s.
            float offsetTime = offsetEaseTime * Time.deltaTime;
            camOffset = Vector3.SmoothDamp(camOffset, targetDesired, ref camOffsetVelocity, offsetTime);
            lookOffset = Vector3.SmoothDamp(lookOffset, lookDesired, ref lookOffsetVelocity, offsetTime);
        }

        Vector3 worldTarget = playerPosition.TransformPoint(camOffset);
        Vector3 worldLook = playerPosition.TransformPoint(lookOffset);
        currentPositioning.position = worldTarget;
        // Uses world up, so this camera never rolls.
        currentPositioning.rotation = Quaternion.LookRotation(worldLook - worldTarget, Vector3.up);
        currentPositioning.fieldOfView = fov;

        return currentPositioning;
    }

    /// <summary>
    /// Editor sphere marking the current look-at point in world space.
    /// </summary>
    protected void OnDrawGizmos() {
        if (playerView != null) {
            Gizmos.DrawSphere(playerView.data.TransformPoint(lookOffset), 0.2F);
        }
    }
}
