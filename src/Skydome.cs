/*
 * Keeps the skydome and a background object centred horizontally on the camera every frame while
 * leaving their height alone. When a tube slide ends, both snap fully to the camera's position,
 * height included.
 */
using UnityEngine;
using MazeMovement;

public class Skydome : MonoBehaviour
{
    public Camera camera;
    public GameObject Background;
    private Vector3 pos;
    private Vector3 newPos;

    // Start is called before the first frame update
    void Start()
    {
        // Falls back to the camera of a CameraController on the parent, which must then exist.
        if (camera == null) {
                camera = transform.parent.GetComponent<CameraController>().camera;
        }

        if (Background == null) {
            Debug.Log("no background GO specified in the skydome script");
        }
    }

    void OnEnable() {
        GlobalEvents.Subscribe<EndTubeSlideEvent>(OnSlideEnd);
    }

    void OnDisable() {
        GlobalEvents.Unsubscribe<EndTubeSlideEvent>(OnSlideEnd);
    }

    /// <summary>
    /// Unlike LateUpdate, this also copies the camera's height, and later frames keep that height.
    /// </summary>
    void OnSlideEnd(EndTubeSlideEvent evt) {
        pos = camera.gameObject.transform.position;
        newPos = new Vector3(pos.x, pos.y, pos.z);
        transform.position = newPos;
        Background.transform.position = newPos;
    }

    // LateUpdate is called once per frame
    void LateUpdate()
    {
        if (camera != null) {
            pos = camera.gameObject.transform.position;
            // Only x and z follow the camera; y stays at the skydome's current height, and the
            // background is given that same height.
            newPos = new Vector3(pos.x, this.transform.position.y, pos.z);
            transform.position = newPos;
            Background.transform.position = newPos;
        }
    }
}
