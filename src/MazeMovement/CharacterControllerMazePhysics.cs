/*
 * Drives the runner's CharacterController each frame, picking which movement helper may move it
 * and then deriving a CharacterState from the helpers' results. Awake adds and sizes the
 * controller and builds the helpers, which all share that controller and the RunnerConfiguration.
 * Update returns early for intro or sting, then refreshes slide blocking, the slippery slope
 * underfoot and a three-frame tube-slide flag, and sends movement down one of three paths:
 * stumbling, tube sliding, or sprint, wallrun, jump, slide and move. Controller hits record the
 * walkable surface used by lane-change checks and report steep side hits through onCollision.
 * Stumbles run as a coroutine that owns the state until they end.
 */
using System.Collections;
using System.Collections.Generic;
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    public class CharacterControllerMazePhysics : CharacterStateProvider
    {
        /// <summary>
        /// A contact counts as a side hit when its normal's dot with up is below this and its point
        /// is more than COLLISION_MIN_DISTANCE above the feet; any other contact is taken as the
        /// walkable surface.
        /// </summary>
        const float COLLISION_DOT = 0.423f;
        const float COLLISION_MIN_DISTANCE = 0.01f;
        /// <summary>
        /// UpdateCharacterState reports cornering when the dot of last and current forward drops
        /// below this; Stumble also writes this value into stumbleSpeedMultiplier.
        /// </summary>
        const float TURNSTATE_DOT = 0.4f;
        [SerializeField]
        PositionProvider targetPosition;
        [SerializeField]
        VerticalInput verticalInput;
        [SerializeField]
        HorizontalInput horInput;
        [SerializeField]
        HorizontalAnalogInput horAnalogInput;
        [SerializeField]
        SprintInput sprintInput;
        [SerializeField]
        RunnerConfiguration configuration;
        [SerializeField]
        MazeView view;

        public WallrunPhysics wallrunPhysics { get; private set; }
        public JumpPhysics jumpPhysics { get; private set; }
        public SlidePhysics slidePhysics { get; private set; }
        public SprintPhysics sprintPhysics { get; private set; }
        public MovePhysics movePhysics { get; private set; }
        public TubeSlidePhysics tubePhysics { get; private set; }
        public SlipperySlopePhysics slipperySlopePhysics { get; private set; }

        public CharacterController ctrl { get; private set; }

        public CollisionFlags flags { get; private set; }
        public bool falling { get; private set; }

        Vector3 lastForward;
        /// <summary>
        /// Slide-surface results of the previous two frames, so tubeSliding stays true for two
        /// frames after the raycast stops hitting.
        /// </summary>
        bool wasOnSlideSurface;
        bool waswasOnSlideSurface;

        /// <summary>
        /// Adding the same requester twice counts once, and sliding stays blocked until every
        /// requester has been removed.
        /// </summary>
        HashSet<object> slideBlockers = new HashSet<object>();
        public SlipperySlopeBehaviour CurrentSlipperySlope { get { return currentSlipperySlope; } }

        SlipperySlopeBehaviour currentSlipperySlope;
        /// <summary>
        /// Both are updated only by non-side controller hits and stay zero until the first one;
        /// CanSwitchLane projects the lane change along them.
        /// </summary>
        Vector3 surfaceNormal;
        Vector3 surfaceForward;
        bool blockSlidePhysics { get { return slideBlockers.Count > 0; } }

        Transform _trans;
        Transform trans
        {
            get
            {
                if (_trans == null)
                {
                    _trans = transform;
                }
                return _trans;
            }
        }

        /// <summary>
        /// Collider from the most recent controller hit; CanSwitchLane lets a sweep that hits this
        /// collider through.
        /// </summary>
        Collider currentCollidingCollider;

        public bool tubeSliding { get; private set; }

        /// <summary>
        /// Predicts the point one lane change ahead and sweeps a sphere toward it. Example:
        /// laneSize 2, laneLerpSpeed 4 gives 0.5 s, so at runningAndSprintSpeed 10 it checks 5
        /// units ahead along the surface and 2 units sideways.
        /// </summary>
        public override bool CanSwitchLane(HorizontalInput.Direction directionInput)
        {
            if (directionInput == HorizontalInput.Direction.forward)
            {
                Debug.LogWarning("We cant change lane forward, that makes no sense.");
                return false;
            }

            float modRadius = configuration.physicsRadius * 1.025f;
            var laneChangeTime = configuration.laneSize / configuration.laneLerpSpeed;
            var distance = configuration.runningAndSprintSpeed * laneChangeTime;

            // On flat ground Cross(normal, forward) is the character's right; left input negates
            // it.
            var normPerp = Vector3.Cross(surfaceNormal, surfaceForward);
            var dirPerp = directionInput == HorizontalInput.Direction.right ? normPerp : -normPerp;

            var posNext = trans.position + surfaceForward * distance + dirPerp * configuration.laneSize;
            // Start and end are both lifted above the feet, so the sweep tests the body's path
            // rather than the ground.
            var posNow = trans.position + Vector3.up * configuration.physicsHeight * modRadius;
            var posNextTall = posNext + Vector3.up * configuration.physicsHeight * modRadius;
            var ray = new Ray(posNow, (posNextTall - posNow).normalized);
            RaycastHit hit;

            // Slippery slope colliders are left out so they never block a lane change.
            int layerMask = ~(1 << LayerMask.NameToLayer("SlipperySlope"));

            var collision = Physics.SphereCast(ray, modRadius, out hit, (posNextTall - posNow).magnitude, layerMask);
            // Any other collider within the sweep distance blocks the switch.
            var hitCurrent = hit.collider == currentCollidingCollider;
            return !collision || hitCurrent;
        }

        event System.Action<CollisionFlags> _onCollision = (a) =>
        {
            //empty dummy to prevent null checks everywhere
        };

        /// <summary>
        /// The setter replaces the whole handler, so assigning drops any handler set before.
        /// </summary>
        public override System.Action<CollisionFlags> onCollision
        {
            get
            {
                return _onCollision;
            }
            set
            {
                _onCollision = value;
            }
        }

        /// <summary>
        /// Update hands the blocked state to slidePhysics every frame, and a blocked slide is ended
        /// there.
        /// </summary>
        public void RequestBlockSlide(object requester)
        {
            slideBlockers.Add(requester);
        }

        public void UnrequestBlockSlide(object requester)
        {
            slideBlockers.Remove(requester);
        }

        /// <summary>
        /// The center is raised by half the height so the capsule's bottom sits at the transform
        /// origin, which the downward raycasts from trans.position rely on. jumpPhysics is built
        /// before wallrunPhysics because it is passed into it.
        /// </summary>
        void Awake()
        {
            ctrl = gameObject.AddComponent<CharacterController>();
            ctrl.radius = configuration.physicsRadius;
            ctrl.height = configuration.physicsHeight;
            ctrl.center = new Vector3(0f, configuration.physicsHeight * 0.5f, 0f);
            ctrl.slopeLimit = configuration.slopeLimit;

            movePhysics = new MovePhysics(this, targetPosition, ctrl, configuration);
            jumpPhysics = new JumpPhysics(view, verticalInput, ctrl, configuration, this);
            slidePhysics = new SlidePhysics(view, verticalInput, ctrl, configuration, this);
            sprintPhysics = new SprintPhysics(view, sprintInput, this, configuration);
            wallrunPhysics = new WallrunPhysics(horInput, this, ctrl, configuration, jumpPhysics);
            tubePhysics = new TubeSlidePhysics(horAnalogInput, targetPosition, ctrl, configuration);
            slipperySlopePhysics = new SlipperySlopePhysics(configuration, ctrl);

            view.canSwitchLanes = true;
            GlobalEvents.Subscribe<RunnerEndEvent>(OnRunnerEnd);
        }

        void Start()
        {
            lastForward = trans.forward;
        }

        void OnDestroy()
        {
            GlobalEvents.Unsubscribe<RunnerEndEvent>(OnRunnerEnd);
        }

        /// <summary>
        /// Results other than WIN and LOSE leave both flags unchanged.
        /// </summary>
        void OnRunnerEnd(RunnerEndEvent evt)
        {
            if (evt.result == RunnerEndEvent.RESULT.WIN)
            {
                won = true;
            }
            if (evt.result == RunnerEndEvent.RESULT.LOSE)
            {
                lost = true;
            }
        }

        /// <summary>
        /// Once set, every later Update forces stungDeath and skips all movement; nothing here
        /// clears it.
        /// </summary>
        bool stung = false;
        public override void SignalSting()
        {
            stung = true;
        }
        public override void SignalStumble()
        {
            if (state == CharacterState.stumbling)
            {
                return;
            }

            // Stumbles are ignored while sliding, jumping up or falling.
            if (state != CharacterState.sliding
                && state != CharacterState.jumpingUp
                && state != CharacterState.fallingDown
            )
            {
                StartCoroutine("Stumble");
            }
        }

        public override void SignalBatStumble()
        {
            if ( state == CharacterState.stumbling )
            {
                return;
            }

            // Unlike SignalStumble, only sliding is excluded, so a bat stumble can start during a
            // jump or fall.
            if ( state != CharacterState.sliding )
            {
                StartCoroutine( "Stumble" );
            }
        }

        /// <summary>
        /// Outside a Griever chase, waits until stumbleSpeedMultiplier is back to 1 so an earlier
        /// stumble's slowdown ends before this one applies its own. Holds the stumbling state for 1
        /// s in a chase or 1.5 s otherwise, zeroing stamina every frame when not chased, then
        /// returns to running with the multiplier reset to 1.
        /// </summary>
        IEnumerator Stumble()
        {
            GlobalEvents.Invoke<RunnerStumbledEvent>(new RunnerStumbledEvent());
            if (!view.GrieverChaseActive)
            {
                while (configuration.stumbleSpeedMultiplier != 1f)
                {
                    yield return null;
                }
                configuration.stumbleSpeedMultiplier = TURNSTATE_DOT;
            }

            state = CharacterState.stumbling;
            var t = new Timer(view.GrieverChaseActive ? 1f : 1.5f);
            while (t)
            {
                if (!view.GrieverChaseActive)
                {
                    configuration.staminaValue = 0;
                }
                yield return null;
            }
            state = CharacterState.running;
            configuration.stumbleSpeedMultiplier = 1f;
        }

        /// <summary>
        /// Example: a wall with normal (1,0,0) has dot 0, so if the hit is more than 0.01 above the
        /// feet it reports Sides unless tagged Harmless. A floor with normal up has dot 1 and
        /// becomes the surface, with forward = Cross(right, up), the character's forward on flat
        /// ground.
        /// </summary>
        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            currentCollidingCollider = hit.collider;
            var hitDot = Vector3.Dot(hit.normal, Vector3.up);
            Debug.DrawLine(hit.point, trans.position, Color.magenta, 500f);
            Debug.DrawLine(hit.point, hit.point + hit.normal, Color.red, 500f);
            // The height check keeps contacts at foot level, such as step edges, from counting as
            // side hits.
            if (hitDot < COLLISION_DOT && hit.point.y - trans.position.y > COLLISION_MIN_DISTANCE)
            {
                if (hit.collider.gameObject.tag != "Harmless")
                {
                    onCollision(CollisionFlags.Sides);
                }
            }
            else
            {
                surfaceNormal = hit.normal;
                surfaceForward = Vector3.Cross(trans.right, hit.normal);
            }
        }

        /// <summary>
        /// Casts down from 2 units above the feet through both layers; true only if the nearest hit
        /// is a SlideSurface, so an occluder above the surface hides it.
        /// </summary>
        bool CheckSlideSurface()
        {
            RaycastHit hit;
            int layerMask = 1 << LayerMask.NameToLayer("SlideSurface")
                | 1 << LayerMask.NameToLayer("SlideOccluder");
            var collision = Physics.Raycast(trans.position + Vector3.up * 2f, -Vector3.up, out hit, 1000f, layerMask);

            return collision && hit.collider.gameObject.layer != LayerMask.NameToLayer("SlideOccluder");
        }

        SlipperySlopeBehaviour GetCurrentSlipperySlope()
        {
            RaycastHit hit;
            int layerMask = 1 << LayerMask.NameToLayer("SlipperySlope");
            // Starts 2 units up and reaches 2.1, so only a slope within 0.1 below the feet counts.
            var collision = Physics.Raycast(trans.position + Vector3.up * 2f, -Vector3.up, out hit, 2.1f, layerMask);
            if (collision)
            {
                return hit.collider.GetComponent<SlipperySlopeBehaviour>();
            }

            return null;
        }

        void Update()
        {
            if (intro)
            {
                state = CharacterState.intro;
                return;
            }

            if (stung)
            {
                state = CharacterState.stungDeath;
                return;
            }

            // CHECK SLIDE PHYSICS
            slidePhysics.SetBlocked(blockSlidePhysics);

            // Refreshed every frame, even while stumbling, so the slope speed multiplier keeps
            // easing.
            currentSlipperySlope = GetCurrentSlipperySlope();
            slipperySlopePhysics.Update(currentSlipperySlope);

            var onSlideSurface = CheckSlideSurface();
            // Example: a hit on frame 1 only keeps tubeSliding true on frames 1 to 3 and false on
            // frame 4.
            tubeSliding = onSlideSurface || wasOnSlideSurface || waswasOnSlideSurface;
            waswasOnSlideSurface = wasOnSlideSurface;
            wasOnSlideSurface = onSlideSurface;

            // While stumbling, only sprint and basic movement run; wallrun and tube sliding are
            // skipped, and the state is not re-evaluated, so the coroutine keeps it until it ends.
            // Here falling uses isGrounded rather than the leeway raycast.
            if (state == CharacterState.stumbling)
            {
                sprintPhysics.Update();

                var verticalVelocity = jumpPhysics.VerticalVelocity() + slidePhysics.VerticalVelocity();
                movePhysics.Update(verticalVelocity);
                falling = !ctrl.isGrounded && verticalVelocity.y <= 0f;
                return;
            }

            // only one can move you
            if (tubeSliding)
            {
                // The sprint bonus eases toward tubeSlideSpeed at a rate of 2 times deltaTime, and
                // the lane is forced to lane 0.
                configuration.additiveSprintSpeed = Mathf.Lerp(configuration.additiveSprintSpeed, configuration.tubeSlideSpeed, Time.deltaTime * 2);

                view.currentLane = new Lane(0, GameCore.LANE_SIZE);
                tubePhysics.Update();
            }
            else
            {
                sprintPhysics.Update();
                wallrunPhysics.Update();

                // A ready wallrun skips jump, slide and move for this frame, and falling keeps its
                // previous value.
                if (!wallrunPhysics.ready)
                {
                    var verticalVelocity = jumpPhysics.VerticalVelocity() + slidePhysics.VerticalVelocity();
                    movePhysics.Update(verticalVelocity);
                    falling = !jumpPhysics.groundedWithLeeway && !jumpPhysics.isJumping;
                }
            }

            var previousState = state;
            state = UpdateCharacterState();

            // Raised once, on the frame the state leaves tubeSliding.
            if (previousState == CharacterState.tubeSliding && state != CharacterState.tubeSliding)
            {
                GlobalEvents.Invoke<EndTubeSlideEvent>(new EndTubeSlideEvent());
            }
        }

        /// <summary>
        /// Checks run in priority order and the first match wins.
        /// </summary>
        CharacterState UpdateCharacterState()
        {
            if (tubeSliding)
            {
                return CharacterState.tubeSliding;
            }

            if (wallrunPhysics.ready)
            {
                return wallrunPhysics.side == WallrunArea.WallType.RIGHT ? CharacterState.runningWallRight : CharacterState.runningWallLeft;
            }

            if (falling)
            {
                return CharacterState.fallingDown;
            }

            if (jumpPhysics.isJumping)
            {
                switch (jumpPhysics.jumpType)
                {
                    case JumpPhysics.JumpType.Normal:
                        return CharacterState.jumpingUp;
                    case JumpPhysics.JumpType.WallJumpLeft:
                        return CharacterState.jumpingUpWallrunLeft;
                    case JumpPhysics.JumpType.WallJumpRight:
                        return CharacterState.jumpingUpWallrunRight;
                }
            }

            if (slidePhysics.isSliding)
            {
                return CharacterState.sliding;
            }

            // Without a current segment the runner is idle.
            if (view.currentSegment == null)
            {
                return CharacterState.idle;
            }

            var currentForward = trans.forward;

            // Example: a 90 degree turn gives dot 0, below 0.4; turning from (0,0,1) to (-1,0,0)
            // gives a cross with y -1, so cornering left. lastForward is only refreshed when this
            // point is reached, so a turn made during a jump or slide is reported on the first
            // frame after it.
            if (Vector3.Dot(lastForward, currentForward) < TURNSTATE_DOT)
            {
                var turnLeft = Vector3.Cross(lastForward, currentForward).y < 0;
                lastForward = currentForward;
                return turnLeft ? CharacterState.corneringLeft : CharacterState.corneringRight;
            }

            lastForward = currentForward;

            if (currentSlipperySlope != null)
            {
                return currentSlipperySlope.Direction == SlipperySlopeType.UP ? CharacterState.slipperySlopeUp : CharacterState.slipperySlopeDown;
            }

            // Any positive bonus, including one still ramping down, counts as sprinting.
            if (configuration.additiveSprintSpeed > 0)
            {
                return CharacterState.sprinting;
            }
            return CharacterState.running;
        }

        /// <summary>
        /// Only wallrunPhysics receives the dispatcher.
        /// </summary>
        void SetEventDispatcher(EventDispatcher evts)
        {
            wallrunPhysics.SetEventDispatcher(evts);
        }
    }
}
