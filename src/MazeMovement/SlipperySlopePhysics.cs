/*
 * Eases configuration.slipperySlopeSpeedMultiplier every frame: toward the up-slope minimum on an
 * up slope, toward the down-slope maximum on a down slope, and back to 1 only when grounded off
 * any slope, so the value holds while airborne.
 */
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
    public class SlipperySlopePhysics
    {
        RunnerConfiguration configuration;
        CharacterController characterController;
        public SlipperySlopePhysics(RunnerConfiguration configuration, CharacterController characterController)
        {
            this.configuration = configuration;
            this.characterController = characterController;
        }

        public void Update(SlipperySlopeBehaviour currentSlope)
        {
            float speed = (float)configuration.slipperySlopeSpeedMultiplier;

            if (currentSlope != null)
            {
                if (currentSlope.Direction == SlipperySlopeType.UP)
                {
                    // MoveTowards changes the value by at most the given step and never overshoots
                    // its target.
                    speed = Mathf.MoveTowards(speed, GameCore.SLIPPERYSLOPE_UP_MIN_SPEED, (float)(GameCore.SLIPPERYSLOPE_UP_DECELLERATION * Time.deltaTime));
                }
                else
                {
                    speed = Mathf.MoveTowards(speed, GameCore.SLIPPERYSLOPE_DOWN_MAX_SPEED, (float)(GameCore.SLIPPERYSLOPE_DOWN_ACCELERATION * Time.deltaTime));
                }

            }
            else
            {
                if (characterController.isGrounded)
                {
                    speed = Mathf.MoveTowards(speed, 1, (float)(GameCore.SLIPPERYSLOPE_TO_NORMAL_SPEED * Time.deltaTime));
                }
            }

            configuration.slipperySlopeSpeedMultiplier = speed;
        }
    }
}
