/*
 * Breaks an object once, when something on the Player layer enters its trigger: the collider is
 * removed, any animation and particles play, the current runner stumbles, and ObjectBroken runs
 * the shake, sound and delayed destruction. The runner's state provider is taken from the tagged
 * spawner on enable and replaced on every RunnerSpawnedEvent, so it follows respawns. Subclasses
 * override ObjectBroken to add rewards after calling the base.
 */
using UnityEngine;
using MazeMovement;

public class Breakable : MonoBehaviour
{
    private Collider col;
    private CharacterStateProvider characterState;
    private CharacterSpawner spawner;
	
    [SerializeField]
    private AudioAsset breakSound;
    [SerializeField]
    private ParticleSystem breakParticles;
    [SerializeField]
    private WaitAndDestroy destroyer;

    private bool used = false;
    #region Initialization
    void OnEnable()
    {
        col = collider;
        col.isTrigger = true;

        // Expects one object tagged CharacterSpawner; if no player exists yet, characterState
        // stays unset until a runner spawns.
        spawner = GameObject.FindGameObjectWithTag("CharacterSpawner").GetComponent<CharacterSpawner>();
        if (spawner.currentPlayer != null)
        {
            characterState = spawner.currentPlayer.GetComponent<CharacterStateProvider>();
        }

        GlobalEvents.Subscribe<RunnerSpawnedEvent>(onRunnerSpawned);
    }

    void OnDisable()
    {
        GlobalEvents.Unsubscribe<RunnerSpawnedEvent>(onRunnerSpawned);
    }
    #endregion

    void OnTriggerEnter(Collider c)
    {
        // Together with clearing enabled at the end, this check lets each object break at most
        // once.
        if (enabled && c.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            // Destroying the collider stops further trigger calls before anything else runs.
            Destroy(col);

            if (animation)
            {
                animation.Play();
            }
            if (breakParticles != null)
            {
                breakParticles.Play();
            }

            characterState.SignalStumble();

            ObjectBroken();
            enabled = false;
        }
    }

    protected virtual void ObjectBroken()
    {
        GlobalEvents.Invoke(new CameraShakeEvent(0.5f, 0.2f));

        if (breakSound)
        {
            AudioPlayer.Blast(breakSound);
        }

        if (destroyer != null)
        {
            destroyer.Run();
        }
    }

    void onRunnerSpawned(RunnerSpawnedEvent evt)
    {
        characterState = evt.runner.GetComponent<CharacterStateProvider>();
    }
}
