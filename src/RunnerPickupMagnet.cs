/*
 * Generic magnet that pulls pickups of type T toward the runner for a set time. Start spawns a
 * hidden trigger box from magnetPrefab and links it back through ForwardCollision. Implement shows
 * the box and plays the magnet audio. Each frame it moves the box to the maze view position and
 * sizes it to the current segment's lanes, until the timer ends or OnCancel changes the coroutine
 * id. Each object passed to OnTriggerEnter that carries a T is tracked once and lerped to the
 * runner by Attract.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MazeMovement;
using MazeRunner;

public abstract class RunnerPickupMagnet<T> : RunnerPickupImplementation where T : Pickup
{
    /// <summary>
    /// Entries are only added here and cleared on destroy, so each object is attracted at most once
    /// per magnet.
    /// </summary>
    private HashSet<GameObject> objectsAttracting = new HashSet<GameObject>();

    private Transform _trans;
    protected Transform Trans
    {
        get
        {
            if (_trans == null) _trans = GetComponent<Transform>();
            return _trans;
        }
    }

    private MazeView _mazeView = null;
    protected MazeView mazeView
    {
        get
        {
            return _mazeView ?? (_mazeView = GetComponentInChildren<MazeView>());
        }
    }

    private RunnerConfiguration _configuration = null;
    protected RunnerConfiguration configuration
    {
        get
        {
            return _configuration ?? (_configuration = GetComponentInChildren<RunnerConfiguration>());
        }
    }

    protected abstract float duration { get; }

    [SerializeField]
    private GameObject magnetPrefab;
    [SerializeField]
    private AudioAsset magnetAudio;
    [SerializeField]
    private GameObject magnetAudioPlayerPrefab;

	protected virtual void Start()
	{
        magnetObject = (GameObject)Instantiate(magnetPrefab, Trans.position, Quaternion.identity);
        magnetObject.GetComponentInChildren<ForwardCollision>().magnet = this;
        magnetCollider = magnetObject.GetComponent<BoxCollider>();
        magnetObject.SetActive(false);
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Destroy(magnetObject);
        objectsAttracting.Clear();
        objectsAttracting.TrimExcess();
    }

    protected override System.Collections.IEnumerator Implement()
    {
        Debug.Log("running pickup magnet for: " + duration);
        // The run keeps its own id, so a later OnCancel, which increments the counter, ends this
        // loop early.
        int id = currentCoroutineId;

        magnetObject.SetActive(true);
        var magnetTrans = magnetObject.transform;

        GameObject audioObject = (GameObject)Instantiate(magnetAudioPlayerPrefab, Trans.position, Quaternion.identity);
        audioObject.transform.parent = Trans;

        AudioPlayer magnetAudioPlayer = audioObject.GetComponent<AudioPlayer>();
        magnetAudioPlayer.PlayAsset(magnetAudio);

        timer = new Timer(duration);
        // Continues while the timer tests true and this run has not been cancelled.
        while (timer && currentCoroutineId == id)
        {
            magnetTrans.position = mazeView.data.position;
            magnetTrans.forward = mazeView.data.forward;
            Segment segment = mazeView.currentSegment;
            if (segment != null)
            {
                Vector3 size = magnetCollider.size;
                // Example: a lane range of width 2 gives 3 * LANE_SIZE, so the box spans every
                // lane of the segment plus one.
                size.x = (segment.laneRange.width + 1) * MazeRunner.GameCore.LANE_SIZE;
                size.y = configuration.coinMagnetHeight;
                size.z = configuration.coinMagnetRange;
                magnetCollider.size = size;

                Vector3 center = magnetCollider.center;
                // Putting the centre at half the depth makes the box reach forward from the runner
                // by coinMagnetRange instead of straddling it.
                center.z = magnetCollider.size.z / 2;
                magnetCollider.center = center;
            }

            yield return null;
        }
        // Only a run that was not cancelled hides the box when it ends.
        if (currentCoroutineId == id)
        {
            magnetObject.SetActive(false);
        }

        //Wait so the audio can fade out
        magnetAudioPlayer.FadeVolume(0f, 1f);
        yield return new WaitForSeconds(1f);

        // Stopping comes after the one-second fade set above has had time to finish.
        magnetAudioPlayer.Stop();
        Destroy(audioObject);
    }

    private BoxCollider magnetCollider;
    private int currentCoroutineId = 0;
    private GameObject magnetObject;
    public override void OnTriggerEnter(Collider other)
    {
       if (!objectsAttracting.Contains(other.gameObject))
        {

            T component = other.gameObject.GetComponentInChildren<T>();
            if (component)
            {
                objectsAttracting.Add(other.gameObject);
                StartCoroutine("Attract", other.transform);
            }
        }
    }

    protected override void OnCancel()
    {
        currentCoroutineId++;
    }

    private IEnumerator Attract(Transform attractedTransform)
    {
        T item = attractedTransform.GetComponentInChildren<T>();
        Vector3 startPos = attractedTransform.position;


        Timer t = new Timer(0.5f);

        while (t && attractedTransform != null && item.PickedUp == false)
        {
            // The target is the runner's current position each frame; at progress 0.5 the item is
            // halfway between its start and the runner.
            attractedTransform.position = Vector3.Lerp(startPos, Trans.position, t.progress);
            yield return null;
        }

        // If the half second ends before collection, the item snaps onto the runner; destroyed or
        // collected items are left alone.
        if ( attractedTransform != null && item.PickedUp == false) attractedTransform.position = Trans.position;
    }
}
