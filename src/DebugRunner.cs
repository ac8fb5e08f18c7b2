/*
 * Detects a debug gesture: at least three simultaneous touches, or the X key held while running in
 * the editor.
 */
using UnityEngine;

public class DebugRunner : MonoBehaviour
{
	private const float TIME_PRESSED_TO_TRIGGER = 3;
	private const int NUM_TOUCHES_REQUIRED = 3;
	
	bool monitoring = false;
	Rect warningRect;
	GUIStyle guiStyle;

	bool TouchRequirementMet
	{
		get {
			return (Input.touchCount >= NUM_TOUCHES_REQUIRED) || 
					((Application.isEditor) && Input.GetKey(KeyCode.X));
		}
	}
}
