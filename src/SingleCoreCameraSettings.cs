/*
 * Holds inspector references to the near, mid, far, sky and follow cameras, and range values with
 * defaults of 30, 70 and 250.
 */
using UnityEngine;

public class SingleCoreCameraSettings : MonoBehaviour
{

	[SerializeField]
    Camera nearCamera;
	[SerializeField]
    Camera midCamera;
	[SerializeField]
    Camera farCamera;
	[SerializeField]
    Camera skyCamera;
	[SerializeField]
    float nearRange;
	[SerializeField]
    CameraFollowPlayer followCam;
	[SerializeField]
	float skyRange = 250;
	[SerializeField]
	float farRange = 70;
	[SerializeField]
	float midRange = 30;


}
