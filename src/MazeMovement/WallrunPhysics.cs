using UnityEngine;

namespace MazeMovement
{
    /// <summary>
    /// Running along a wall. In a wall-run area a swipe towards the area's wall takes the runner onto
    /// it, where it runs straight on without falling until it leaves the area; a swipe away from the
    /// wall jumps it off where the area allows a jump.
    /// </summary>
    public class WallrunPhysics
    {
        CharacterStateProvider stateProvider;
        CharacterController controller;
        RunnerConfiguration config;
        JumpPhysics jumpPhysics;
        WallrunArea area;

        /// <summary>
        /// True while the runner runs on the wall.
        /// </summary>
        public bool ready { get; private set; }
        public WallrunArea.WallType side { get; private set; }

        public WallrunPhysics(HorizontalInput input, CharacterStateProvider stateProvider, CharacterController ctrl, RunnerConfiguration config, JumpPhysics jumpPhysics)
        {
            this.stateProvider = stateProvider;
            controller = ctrl;
            this.config = config;
            this.jumpPhysics = jumpPhysics;
            input.onHorizontalMovement += OnHorizontalMove;
        }

        public void SetEventDispatcher(EventDispatcher events)
        {
            events.Subscribe<WallrunAreaEntered>(e => area = e.area);
            events.Subscribe<WallrunAreaLeft>(e =>
            {
                if (e.area == area)
                {
                    area = null;
                    ready = false;
                }
            });
        }

        void OnHorizontalMove(HorizontalInput.Direction dir)
        {
            if (area == null || stateProvider.gameOver)
            {
                return;
            }
            var towards = dir == HorizontalInput.Direction.right ? WallrunArea.WallType.RIGHT : WallrunArea.WallType.LEFT;
            if (!ready && towards == area.GetSide(controller.transform))
            {
                ready = true;
                side = towards;
            }
            else if (ready && towards != side && area.AllowJump)
            {
                ready = false;
                jumpPhysics.Jump(side == WallrunArea.WallType.LEFT ? JumpPhysics.JumpType.WallJumpLeft : JumpPhysics.JumpType.WallJumpRight);
            }
        }

        public void Update()
        {
            if (ready)
            {
                controller.Move(controller.transform.forward * config.runningAndSprintSpeed * Time.deltaTime);
            }
        }
    }
}
