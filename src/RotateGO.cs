/*
 * Rotates the object's local rotation every frame, by the set degrees per second on each axis, in
 * a coroutine that never ends.
 */
using UnityEngine;
using System.Collections;

public class RotateGO : MonoBehaviour
{
    public float X_Rot = 0.0f;
    public float Y_Rot = -2.0f;
    public float Z_Rot = 0.0f;

    IEnumerator Start()
    {
       Transform go = transform;
       while (true)
       {
            go.localRotation *= Quaternion.Euler(X_Rot*Time.deltaTime,Y_Rot*Time.deltaTime,Z_Rot*Time.deltaTime);
            yield return null;
       } 
    }
}
