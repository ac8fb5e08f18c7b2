/*
 * Draws the runner's current maze segment as a label near the bottom left, with the font sized to
 * one fiftieth of screen height.
 */
using UnityEngine;

public class RunnerDebugGUI : MonoBehaviour
{
	MazeMovement.MazeView view;

	void Start()
	{
		view = GetComponent<MazeMovement.MazeView>();
	}

	void OnGUI()
	{
		GUI.skin.label.fontSize = Screen.height / 50;
		
		GUILayout.BeginArea(new Rect(Screen.width / 30, Screen.height / 1.15f, Screen.width, Screen.height));
		
		if(view.currentSegment != null)
		{
			GUILayout.Label(view.currentSegment.ToString());
		}
				
		GUILayout.EndArea();
	}
}
