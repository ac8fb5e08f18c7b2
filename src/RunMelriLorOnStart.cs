/*
 * Calls DataToMelriLor.TryRunCrossPromo once, when the component starts.
 */
using UnityEngine;

public class RunMelriLorOnStart : MonoBehaviour
{

    private void Start()
    {
        DataToMelriLor.TryRunCrossPromo();
    }
}
