/*
 * Switches two lists of objects to opposite states and hides its own GameObject while any
 * requester holds a hide request. SetState(true) activates the activate list and deactivates the
 * deactivate list, and false does the reverse; null entries are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ToggleCluePip : MonoBehaviour
{
    public List<GameObject> activate;
    public List<GameObject> deactivate;
    
    /// <summary>
    /// A set of requesters, so repeated requests from one object count once.
    /// </summary>
    private HashSet<object> hiders = new HashSet<object>();
    
    public void RequestHide(object requester) {
		if (!hiders.Contains(requester)) {
            hiders.Add(requester);
        }
        if (hiders.Count > 0) {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Releasing a requester that never asked to hide does nothing.
    /// </summary>
    public void ReleaseHide(object requester) {
        if (!hiders.Contains(requester)) {
            return;
        }
        hiders.Remove(requester);
        // With two hiders, the object comes back only after both have released.
        if (hiders.Count == 0) {
            gameObject.SetActive(true);
        }
    }
    
    
	public void SetState(bool state) {
	    for (int i = 0; i < activate.Count; i++) {
            Set(activate[i], state);
        }
        for (int i = 0; i < deactivate.Count; i++) {
            Set(deactivate[i], !state);
        }
    }
    
    private void Set(GameObject go, bool state) {
        // Null entries in either list are skipped instead of throwing.
        if (go != null) {
            NGUITools.SetActive(go, state);
        }
    }
}
