/*
 * Ends the run as a win when an object tagged Runner enters this trigger, raising the event one
 * frame later.
 */
using UnityEngine;
using System.Collections;


public class LevelEndTrigger : MonoBehaviour {
	void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Runner")
        {
            StartCoroutine("SendKillEvent");
        }
	}

    private IEnumerator SendKillEvent()
    {
        yield return null;
        GlobalEvents.Invoke(new RunnerEndEvent(RunnerEndEvent.RESULT.WIN, false));
    }
}
