/*
 * Turns repeated sprint taps into a speed bonus paid for with stamina. Each tap while running or
 * sprinting raises additiveSprintSpeed and restarts a cooldown; while it runs stamina drains,
 * after it expires the bonus ramps down and stamina regenerates. Exhaustion blocks taps until
 * stamina recovers, and requesters can grant unlimited stamina.
 */
using System.Collections;
using System.Collections.Generic;
using MazeRunner;
using UnityEngine;

namespace MazeMovement
{
	public class SprintPhysics
	{
		RunnerConfiguration configuration;
		CharacterStateProvider stateProvider;
		MazeView mazeView;

		public event System.Action onSprint = () => { };

		Timer cooldownTimer;
		Timer depletionTimeout;

		bool running;
		bool exhausted;

		/// <summary>
		/// Duplicates are ignored, and stamina is unlimited while the list is non-empty.
		/// </summary>
		List<MonoBehaviour> requesters = new List<MonoBehaviour>();

		public SprintPhysics(MazeView view, SprintInput input, CharacterStateProvider stateProvider, RunnerConfiguration configuration)
		{
			this.configuration = configuration;
			this.stateProvider = stateProvider;
			mazeView = view;
			input.onSprint += OnSprint;
			cooldownTimer = new Timer(0);
		}

		public bool RequestUnlimitedStamina(MonoBehaviour requester)
		{
			if (!requesters.Contains(requester))
			{
				requesters.Add(requester);
			}
			return UnlimitedStamina;
		}

		public bool ReleaseUnlimitedStamina(MonoBehaviour releaser)
		{
			requesters.Remove(releaser);
			return UnlimitedStamina;
		}

		public bool UnlimitedStamina {
			get { return requesters.Count > 0; }
		}

		public void Update()
		{
			if (UnlimitedStamina)
			{
				// Extra regeneration at a tenth of the normal rate, on top of the post-cooldown
				// regeneration.
				configuration.staminaValue = Mathf.MoveTowards(configuration.staminaValue, 1f, Time.deltaTime / (configuration.staminaRegenerationDuration * 10f));
			}

			if (cooldownTimer.expired)
			{
				configuration.additiveSprintSpeed = Mathf.MoveTowards(configuration.additiveSprintSpeed, 0.0f, configuration.sprintSpeedRampdown * Time.deltaTime);
				configuration.staminaValue = Mathf.MoveTowards(configuration.staminaValue, 1.0f, Time.deltaTime / configuration.staminaRegenerationDuration);
			}
			else if (!UnlimitedStamina)
			{
				configuration.staminaValue = Mathf.MoveTowards(configuration.staminaValue, 0.0f, Time.deltaTime / configuration.staminaDepletionDuration);
			}
			// Exhaustion starts at 0 and lasts until stamina reaches staminaRegenerationMinimum,
			// e.g. with a minimum of 0.3, stamina 0.2 still blocks sprinting.
			exhausted = exhausted ? configuration.staminaValue < configuration.staminaRegenerationMinimum : configuration.staminaValue <= 0;
			if (UnlimitedStamina)
			{
				exhausted = false;
			}
        }

		void OnSprint()
		{
			if (mazeView.GrieverChaseActive)
			{
				return;
			}

            if (exhausted)
            {
                return;
            }

			if (stateProvider.state == CharacterState.running
                || stateProvider.state == CharacterState.sprinting)
			{
				onSprint();
				GlobalEvents.Invoke<RunnerSprintEvent>(new RunnerSprintEvent());
				// Example: increase 2, maximum 5 gives 2, 4, then 5 on successive taps.
				configuration.additiveSprintSpeed = Mathf.Min(configuration.additiveSprintSpeed + configuration.sprintSpeedIncrease, (float)configuration.sprintMaxSpeedIncrease);
				cooldownTimer = new Timer(configuration.sprintSpeedMinInterval);
                if (!running)
				{
					NonPersistentCoroutines.Run(CheckSprintProgress());
				}
			}
		}

		/// <summary>
		/// The running flag keeps a second watcher from starting; the end event fires once the
		/// state stops being sprinting.
		/// </summary>
		IEnumerator CheckSprintProgress()
		{
            running = true;
			while (stateProvider.state == CharacterState.sprinting)
			{
				yield return null;
			}
			GlobalEvents.Invoke<RunnerSprintEndEvent>(new RunnerSprintEndEvent());
            running = false;
        }
	}
}
