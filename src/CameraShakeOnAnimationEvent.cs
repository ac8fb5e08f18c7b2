/*
 * Raises camera shake events through GlobalEvents when Shake is called with a name that matches
 * entries configured in the inspector.
 */
using UnityEngine;

public class CameraShakeOnAnimationEvent : MonoBehaviour {
    [System.Serializable]
    public class ShakeInfo {
        public string effectName;
        public float duration = 0.5f;
        public float intensity = 0.2f;
    }

    [SerializeField]
    private ShakeInfo[] shakes;

    public void Shake(string name) {
        foreach (var s in shakes) {
            // Matching ignores case, and each entry with that name raises its own event, so
            // duplicate names shake more than once.
            if (s.effectName.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)) {
                GlobalEvents.Invoke(new CameraShakeEvent(s.duration, s.intensity));
            }
        }
    }
}
