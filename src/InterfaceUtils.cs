/*
 * Holds one public float constant for other code to read.
 */
using UnityEngine;


public class InterfaceUtils : MonoBehaviour
{
    public const float SCALE_FACTOR_HACK = 0.845f;
}
