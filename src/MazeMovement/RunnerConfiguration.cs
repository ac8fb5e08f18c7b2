using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// The runner's tuning, and the speeds and stamina that change while it runs. Speeds, lane size and
    /// stamina durations come from the game's settings at the time they are read. Configure readies a
    /// spawned runner on its start segment with its character's animation.
    /// </summary>
    public class RunnerConfiguration : MonoBehaviour
    {
        public SecureFloat physicsHeight = 1.8f;
        public SecureFloat physicsRadius = 0.4f;
        public SecureFloat slopeLimit = 45f;
        public SecureFloat slideHeight = 0.8f;
        public SecureFloat slideRadius = 0.4f;
        public SecureFloat slideDuration = 0.8f;
        public SecureFloat slideGravity = -60f;
        public LayerMask slideRaycastLayer = 1;
        public SecureFloat jumpForce = 9f;
        public SecureFloat gravity = -30f;
        public SecureFloat laneLerpSpeed = 15f;
        /// <summary>
        /// How much faster than its speed the runner may move to catch up with its place in the maze.
        /// </summary>
        public SecureFloat maxPhysicsSpeedScale = 1.5f;
        public SecureFloat sprintSpeedIncrease = 5f;
        public SecureFloat sprintSpeedMinInterval = 0.5f;
        public SecureFloat staminaRegenerationMinimum = 0.3f;
        public SecureFloat characterTimeAid = 0f;
        /// <summary>
        /// How far ahead of the runner, and how high, the coin magnet's box reaches.
        /// </summary>
        public SecureFloat coinMagnetRange = 10f;
        public SecureFloat coinMagnetHeight = 3f;

        public SecureFloat additiveSprintSpeed = 0f;
        public SecureFloat staminaValue = 1f;
        public SecureFloat stumbleSpeedMultiplier = 1f;
        public SecureFloat slipperySlopeSpeedMultiplier = 1f;
        public SecureFloat maxPhysicsSpeedScaleMultiplier = 1f;

        public SecureFloat runningSpeed { get { return GameCore.RUNNER_SPEED; } }
        public SecureFloat laneSize { get { return GameCore.LANE_SIZE; } }
        public SecureFloat sprintSpeedRampdown { get { return GameCore.RUNNER_SPRINT_RAMPDOWN; } }
        public SecureFloat sprintMaxSpeedIncrease { get { return GameCore.RUNNER_SPEED * GameCore.SPRINT_SPEED_MAX_BOOST_MIN; } }
        public SecureFloat staminaDepletionDuration { get { return GameCore.STAMINA_DEPLETION_MIN; } }
        public SecureFloat staminaRegenerationDuration { get { return GameCore.STAMINA_REGEN_DURATION; } }
        /// <summary>
        /// The settings' shortest magnet and power revive, lengthened by the player's upgrades.
        /// </summary>
        public SecureFloat coinMagnetDuration { get { return GameCore.COIN_MAGNET_DURATION_MIN + WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.CoinMagnet); } }
        public SecureFloat powerReviveDuration { get { return GameCore.POWERREVIVE_DURATION_MIN + WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.PowerRevive); } }
        /// <summary>
        /// The sprint speed added in a tube, so that the runner slides at the tube speed.
        /// </summary>
        public SecureFloat tubeSlideSpeed { get { return GameCore.TUBE_SPEED - GameCore.RUNNER_SPEED; } }

        /// <summary>
        /// Running speed plus sprint, slowed by a stumble and sped up or slowed by a slippery slope.
        /// </summary>
        public SecureFloat runningAndSprintSpeed
        {
            get { return (runningSpeed + additiveSprintSpeed) * stumbleSpeedMultiplier * slipperySlopeSpeedMultiplier; }
        }

        /// <summary>
        /// Puts the runner at the start segment's spawn point, on its main path in the middle lane, and
        /// hands the character's animation to the animator.
        /// </summary>
        public void Configure(Segment startSegment, Animation animation)
        {
            var view = GetComponent<MazeView>();
            var path = startSegment.pathContainer.mainPath;
            view.Place(startSegment, path, 0f);
            view.currentLane = new Lane(0, laneSize).MoveCenter(startSegment.laneRange);
            transform.position = startSegment.trans.TransformPoint(startSegment.spawnData.localPosition);
            transform.forward = path.GetDirection(0f);
            GetComponent<RunnerAnimator>().animation = animation;
        }
    }
}
