/*
 * Empty component that requires a Segment on the same GameObject.
 */
using UnityEngine;

[RequireComponent(typeof(Segment))]
public class SpawnPickups : MonoBehaviour
{
}
