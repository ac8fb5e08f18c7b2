using System;
using System.Collections.Generic;
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// The runner's place in the maze: the segment and path it runs on, how far along that path (0 to
    /// 1), and its lane. A swipe left or right moves the runner a lane over where it can go; the last
    /// swipe is also kept as the way to turn at the next corner.
    /// </summary>
    public class MazeView : PositionProvider
    {
        [SerializeField]
        HorizontalInput horizontalInput;
        [SerializeField]
        CharacterStateProvider stateProvider;

        public readonly List<WallrunArea> activeWallrunAreas = new List<WallrunArea>();

        /// <summary>
        /// Called with the direction of each lane change, negative to the left.
        /// </summary>
        public event Action<int> onLaneSwitched = dir => { };

        public Segment currentSegment { get; private set; }
        public SegmentPath currentPath { get; private set; }
        public float currentPathTime { get; private set; }
        public Lane currentLane { get; set; }
        public bool canSwitchLanes { get; set; }
        public HorizontalInput.Direction cornerInput { get; private set; }

        public IGrieverChaseData CurrentGrieverChase { get; private set; }
        public bool GrieverChaseActive { get { return CurrentGrieverChase != null; } }
        public SecureInt GrieverChaseLives { get; private set; }

        /// <summary>
        /// The lives a chase starts with: the game's default and the upgrade.
        /// </summary>
        public SecureInt GrieverChaseTotalLives
        {
            get { return GameCore.GRIEVERCHASE_DEFAULT_LIVES + (int)WalletHelper.GetUpgradeValue(WalletHelper.UpgradeTypes.GrieverLives); }
        }

        /// <summary>
        /// Called each time the griever takes one of the runner's lives.
        /// </summary>
        public event Action GrieverLifeLost = () => { };

        public override Position data
        {
            get
            {
                var forward = currentPath.GetDirection(currentPathTime);
                var right = Vector3.Cross(Vector3.up, forward).normalized;
                return new Position { position = currentPath.GetPosition(currentPathTime), forward = forward, right = right, laneOffset = right * currentLane.offset };
            }
        }

        void Awake()
        {
            horizontalInput.onHorizontalMovement += OnHorizontalMove;
        }

        /// <summary>
        /// Puts the runner's place on a path; on a new segment the lane is kept within its lanes and
        /// the corner swipe starts afresh.
        /// </summary>
        public void Place(Segment segment, SegmentPath path, float time)
        {
            if (segment != currentSegment)
            {
                cornerInput = HorizontalInput.Direction.forward;
                currentLane = new Lane(Mathf.Clamp(currentLane.id, segment.laneRange.min, segment.laneRange.max), GameCore.LANE_SIZE);
            }
            currentSegment = segment;
            currentPath = path;
            currentPathTime = time;
        }

        void OnHorizontalMove(HorizontalInput.Direction dir)
        {
            if (currentSegment == null || stateProvider.intro || stateProvider.gameOver)
            {
                return;
            }
            cornerInput = dir;
            if (!canSwitchLanes || !stateProvider.CanSwitchLane(dir))
            {
                return;
            }
            var lane = dir == HorizontalInput.Direction.right ? currentLane.MoveRight(currentSegment.laneRange) : currentLane.MoveLeft(currentSegment.laneRange);
            if (lane.id != currentLane.id)
            {
                currentLane = lane;
                onLaneSwitched((int)dir);
            }
        }

        public void BeginGrieverChase(IGrieverChaseData chase)
        {
            CurrentGrieverChase = chase;
            GrieverChaseLives = GrieverChaseTotalLives;
        }

        public void TakeGrieverLife()
        {
            GrieverChaseLives = GrieverChaseLives - 1;
            GrieverLifeLost();
        }

        public void StopGrieverChase()
        {
            CurrentGrieverChase = null;
        }
    }
}
