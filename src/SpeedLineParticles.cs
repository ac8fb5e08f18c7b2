/*
 * Plays speed-line particles while the spawned runner moves faster than its base running speed or
 * has a slippery-slope multiplier above 1.5. It stops them otherwise, before any spawn, or after a
 * win. Update calls Play or Stop only when the playing state has to change.
 */
using UnityEngine;
using MazeMovement;

public class SpeedLineParticles : MonoBehaviour
{
    [SerializeField] private ParticleSystem particles;
    private RunnerConfiguration runner;
    /// <summary>
    /// Set only by a winning end event and cleared on the next spawn; other results leave it
    /// unchanged.
    /// </summary>
    private bool finished = false;

    protected void OnEnable() {
        GlobalEvents.Subscribe<RunnerSpawnedEvent>(onRunnerSpawned);
        GlobalEvents.Subscribe<RunnerEndEvent>(OnGameFinished);
    }

    protected void OnDisable() {
        GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(onRunnerSpawned);
        GlobalEvents.Unsubscribe<RunnerEndEvent>(OnGameFinished);
    }

    protected void Update() {
        // A slope multiplier of exactly 1.5 does not start the particles on its own, but 1.6 does.
        if (this.runner != null && (runner.runningAndSprintSpeed > runner.runningSpeed || runner.slipperySlopeSpeedMultiplier > 1.5f) && !finished) {
            if (!particles.isPlaying) {
                particles.Play();
            }
        }else {
            if (particles.isPlaying) {
                particles.Stop();
            }
        }
    }

    private void onRunnerSpawned(RunnerSpawnedEvent evt) {
        this.runner = evt.runner.GetComponent<RunnerConfiguration>();
        finished = false;
    }

    private void OnGameFinished(RunnerEndEvent evt) {
        if (evt.result == RunnerEndEvent.RESULT.WIN) {
            finished = true;
        }
    }
}
