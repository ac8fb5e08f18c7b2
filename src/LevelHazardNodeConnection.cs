/*
 * Links one hazard exit, by uid, to a target hazard. The target is given as an offset from the
 * owning node's index.
 */
using System;
using UnityEngine;

[Serializable]
public class LevelHazardNodeConnection
{
	[HideInInspector]
	[SerializeField]
	private string _uid;
	
	/// <summary>
	/// Level adds this to the node's index, clamped at 0. The default 1 means the next hazard.
	/// </summary>
	[SerializeField]
	private int _connectionJump = 1;
	
	
	public LevelHazardNodeConnection (string uid)
	{
		this.uid = uid;
	}


	public string uid
	{
		get
		{
			return _uid;
		}
		private set
		{
			_uid = value;
		}
	}


	public int connectionJump
	{
		get
		{
			return _connectionJump;
		}
		set
		{
			_connectionJump = value;
		}
	}
}
