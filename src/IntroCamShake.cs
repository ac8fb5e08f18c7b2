/*
 * Shakes cameraTransform around the position it had when enabled, each frame easing it toward a
 * random target within shakeAmount of that point. A new target is picked once the camera is within
 * shakeAmount/30 of the current one, and isShaking turns the shake on or off.
 */
using UnityEngine;

public class IntroCamShake : MonoBehaviour
{
	public Transform cameraTransform;
	public float shakeLength = 5;
	public float shakeAmount = 3;
	public float shakeSpeed = 20;
	public bool isShaking = true;

	private Vector3 originalPos;
	private Vector3 newPos;
	
    void OnEnable () {
        originalPos = cameraTransform.position;
        newPos = cameraTransform.position;
    }
 
    void Update () {
		if (isShaking)
		{
			Shake();
		}
		
    }
	
	public void Shake()
	{ 
        // With shakeAmount 3, a new target is chosen once the camera is within 0.1 units of the
        // old one.
        if(Vector3.Distance(newPos, cameraTransform.position)<= shakeAmount/30) {     
            newPos = originalPos + Random.insideUnitSphere * shakeAmount;
        }
        cameraTransform.position = Vector3.Lerp (cameraTransform.position, newPos,  Time.deltaTime * shakeSpeed);
	}
}
