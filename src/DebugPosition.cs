/*
 * Records this object's world position once per frame after all updates. When the object is
 * selected in the editor, it draws a faint blue sphere at every recorded point.
 */
using UnityEngine;
using System.Collections.Generic;
using MazeRuntime;

public class DebugPosition : MonoBehaviour 
{
	private Transform trans;
	private List<Vector3> positions = new List<Vector3>();
	
	void Awake()
	{
		trans = transform;
	}
	
	void LateUpdate()
	{
		positions.Add(trans.position);
	}
	
	void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.blue * 0.2f;
		foreach(Vector3 pos in positions)
		{
			Gizmos.DrawSphere(pos, 0.2f);
		}
	}
}
