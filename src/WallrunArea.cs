/*
 * Trigger volumes mark wall-run zones: entering adds the area to the MazeView's activeWallrunAreas
 * list and leaving removes it, while a LocalEventSystem on the collider receives
 * WallrunAreaEntered or WallrunAreaLeft carrying the area.
 */
using UnityEngine;
using System;

public class WallrunAreaEntered
{
	public readonly WallrunArea area;
	
	public WallrunAreaEntered(WallrunArea area)
	{
		this.area = area;
	}
}

public class WallrunAreaLeft 
{
	public readonly WallrunArea area;
	
	public WallrunAreaLeft(WallrunArea area)
	{
		this.area = area;
	}
}

public class WallrunArea : MonoBehaviour
{
	public enum WallType
	{
		NONE,
		LEFT,
		RIGHT
	};

	private Transform _trans;
	private Transform trans
	{
		get
		{
			if (_trans == null) { _trans = transform; }
			return _trans;
		}
	}
	
	[SerializeField] private bool allowJump;
	public bool AllowJump
	{
		get { return allowJump; }
	}
	
	void OnTriggerEnter (Collider c)
	{			
		MazeMovement.MazeView view = c.gameObject.GetComponent<MazeMovement.MazeView>();
		// The Contains check keeps an area listed only once, even if it is entered again before
		// being left.
		if (view && !view.activeWallrunAreas.Contains(this))
		{
			view.activeWallrunAreas.Add(this);
		}

		LocalEventSystem eventSystem = c.GetComponent<LocalEventSystem>();
		if (eventSystem != null)
		{
			eventSystem.events.Invoke(new WallrunAreaEntered(this));
		}
	}
	
	void OnTriggerExit(Collider c)
	{
		Detach(c.gameObject.GetComponent<MazeMovement.MazeView>());

		LocalEventSystem eventSystem = c.GetComponent<LocalEventSystem>();
		if (eventSystem != null)
		{
			eventSystem.events.Invoke(new WallrunAreaLeft(this));
		}
	}
	
	public void Detach(MazeMovement.MazeView view)
	{
		if (view)
		{
			view.activeWallrunAreas.Remove(this);
		}
		enabled = false;
	}
	
	public WallType GetSide(Transform location)
	{
		// The plane's normal is the location's right axis, so an area whose position lies on the
		// right-hand side counts as RIGHT; one exactly on the plane counts as LEFT.
		Plane plane = new Plane(location.right, location.position);
		return (plane.GetSide(trans.position) ? WallType.RIGHT : WallType.LEFT);
	}
}
