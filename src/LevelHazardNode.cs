/*
 * A serializable graph node that pairs one hazard with one connection entry per exit ID of that
 * hazard. The constructor builds the entries from the hazard's current exits. Update later syncs
 * them with the exits without losing edited jump values. Level reads these connections when it
 * links hazards together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class LevelHazardNode
{
	[SerializeField]
	public HazardHandle _hazardHandle;
	[SerializeField]
	private LevelHazardNodeConnection[] _connections;


	public LevelHazardNode (HazardHandle hazard)
	{
		this.hazardHandle = hazard;
		List<LevelHazardNodeConnection> cons = new List<LevelHazardNodeConnection>();
		// Every new connection starts with the default jump of 1.
		foreach (var exitUID in hazard.GetExitIDs())
		{
			cons.Add(new LevelHazardNodeConnection(exitUID));
		}
		this.connections = cons;
	}


	public HazardHandle hazardHandle
	{
		get
		{
			return this._hazardHandle;
		}
		private set
		{
			this._hazardHandle = value;
		}
	}


	public IEnumerable<LevelHazardNodeConnection> connections
	{
		get
		{
			return this._connections;
		}
		private set
		{
			this._connections = new List<LevelHazardNodeConnection>(value).ToArray();
		}
	}


	/// <summary>
	/// Existing connections are kept first, so their edited connectionJump survives. Then a
	/// connection is added for each exit ID not yet present, and any connection whose uid is no
	/// longer an exit is dropped. Example: connections {a,b} with exits {b,c} become {b,c}, and b
	/// keeps its jump. The new list is also checked during the add loop, so repeated exit IDs yield
	/// only one connection.
	/// </summary>
	public void Update ()
	{
		List<LevelHazardNodeConnection> newConnections = new List<LevelHazardNodeConnection>();
		List<LevelHazardNodeConnection> removedConnections = new List<LevelHazardNodeConnection>();
		
		newConnections.AddRange(this._connections);
		
		foreach (var exitUID in this.hazardHandle.GetExitIDs())
		{
			bool exitAlreadyInHazard = false;
			foreach (var connection in newConnections)
			{
				if (connection.uid == exitUID)
					exitAlreadyInHazard = true;
			}
			if (!exitAlreadyInHazard)
				newConnections.Add(new LevelHazardNodeConnection(exitUID));
		}
		foreach (var connection in newConnections)
		{
			bool connectionIsValid = false;
			foreach (var exitUID in this.hazardHandle.GetExitIDs())
			{
				if (connection.uid == exitUID)
					connectionIsValid = true;
			}
			if (!connectionIsValid)
				removedConnections.Add(connection);
		}
		// Removal happens in a separate pass because removing from newConnections while the loop
		// above is still enumerating it would throw.
		foreach (var rConnection in removedConnections)
		{
			newConnections.Remove(rConnection);
		}
		
		connections = newConnections;
	}
}
