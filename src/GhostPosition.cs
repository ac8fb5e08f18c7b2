/*
 * Caches the sibling MazeUpdater at Start and checks its player segment every frame.
 */
using UnityEngine;

public class GhostPosition : MonoBehaviour
{
	private MazeUpdater mazeUpdater;

	void Start()
	{
		mazeUpdater = GetComponent<MazeUpdater>();
	}

	void Update()
	{
		if(mazeUpdater.currentPlayerSegment != null)
		{
		}
	}
}
