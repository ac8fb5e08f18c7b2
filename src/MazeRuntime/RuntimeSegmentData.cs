/*
 * Builds a runtime tree of maze segments from serialized segment data. The constructor recursively
 * wraps each connected node and passes along the accumulated distance, so every node knows its
 * entryDistance from the root. Each connection uid maps to a child node, or null while the
 * connection is open, and to a path uid; TrySetUID can link open connections later. Obstacles are
 * copied lazily per instance and filtered by the component type on their prefab. LengthOf averages
 * theme-internal path length across branches.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace MazeRuntime
{
	public class RuntimeSegmentData : IEnumerable<KeyValuePair<string, RuntimeSegmentData>>
	{
		private List<SerializedObstacleData> _obstacles;

		public readonly SerializedSegmentData serializedData;
		
		private Dictionary<string, RuntimeSegmentData> connections = new Dictionary<string, RuntimeSegmentData>();
		
		private Dictionary<string, string> connectionToPathId = new Dictionary<string, string>();

		private MazeTheme theme;
		
		public RuntimeSegmentData(SerializedSegmentData root, string hazardName, float startDistance)
		{
			serializedData = root;
			// entryDistance takes the incoming value before this segment's length is added; the
			// increased value becomes the children's entry distance.
			entryDistance = startDistance;

			// If GetLength throws, the error is logged and the children get the same start
			// distance as this segment.
			try{ startDistance += root.GetLength(); }
			catch { Debug.LogError("error getting length in hazard " + hazardName); }
			this.hazardName = hazardName;
			
			foreach(SerializedSegmentConnection con in root.connections)
			{
				if(con.node == null)
				{
					// A null node marks an open connection that GetUnconnectedUIDs reports and
					// TrySetUID can fill. A duplicate connection uid makes Add throw.
					connections.Add(con.connectionUid, null);
				}
				else
				{
					connections.Add(con.connectionUid, new RuntimeSegmentData(con.node, hazardName, startDistance));
				}
				connectionToPathId.Add(con.connectionUid, con.pathUid);
			}

			// The theme is read from the first Segment in the prefab, including inactive children.
			theme = prefab.GetComponentInChildren<Segment>(true).theme;
		}

		public GameObject prefab { get { return serializedData.prefab; } }

		public string hazardName { get; private set; }
			
		public int id { get; set; }

		/// <summary>
		/// In play mode the list holds each obstacle's Clone(); outside play mode it holds the
		/// serialized instances themselves.
		/// </summary>
		public IEnumerable<SerializedObstacleData> obstacles {
			get {
				if(_obstacles == null) {
					if(Application.isPlaying) {
						_obstacles = new List<SerializedObstacleData>();
						foreach(var obs in serializedData.obstacles) {
							_obstacles.Add(obs.Clone());
						}
					}
					else {
						_obstacles = new List<SerializedObstacleData>(serializedData.obstacles);
					}
				}
				return _obstacles;
			}
		}

		/// <summary>
		/// Scratch list that SetLimit reuses on every call.
		/// </summary>
		List<SerializedObstacleData> _del = new List<SerializedObstacleData>();
		
		/// <summary>
		/// Walks the obstacles whose prefab has a component of type, in order. The first limit
		/// matches get identifiers obid, obid+1 and so on; with limit 2, the third match and later
		/// are collected. Collected PickupClue obstacles get a random alternative prefab instead of
		/// being removed, and any other collected obstacles are removed from the list. Removal is
		/// deferred to a second loop because the list is being enumerated in the first.
		/// </summary>
		public void SetLimit(Type type, int limit, System.Random rnd, int obid)
		{
			_del.Clear();
			int i = 0;
			foreach(SerializedObstacleData ob in obstacles)
			{
				if(ob.prefab == null) continue;
				
				if(ob.prefab.GetComponentInChildren(type, true) != null)
				{
					i++;
					if(i > limit) _del.Add(ob);
					else ob.obstacleSpecificIdentifier = obid + i - 1;
				}
			}	
			
			foreach(var d in _del)
			{
				// If the type is a clue, the replaced one may potentially have a homing beacon,
				// and we'd like to replace it with one that has one as well in that case.
				if(type == typeof(PickupClue)) {
					var oldClue = d.prefab.GetComponentInChildren(type, true) as PickupClue;
					if(oldClue) {
						d.ReassignPrefab(oldClue.GetRandomAlternative(rnd));
					}
				}
				else {
					_obstacles.Remove(d);
				}	
			}
		}

		public int CountObstacles(Type type)
		{
			int i = 0;
			foreach(SerializedObstacleData ob in obstacles)
			{
				if(ob.prefab == null) continue;
				
				if(ob.prefab.GetComponentInChildren(type, true) != null)
				{
					i++;
				}
			}
			return i;
		}

		public IEnumerable<SerializedObstacleData> EnumerateObstacles(Type type)
		{
			foreach(SerializedObstacleData ob in obstacles)
			{
				if(ob.prefab == null) continue;
				
				if(ob.prefab.GetComponentInChildren(type, true) != null)
				{
					yield return ob;
				}
			}	
		}
		
		public float entryDistance { get; set; }

		public IEnumerator<KeyValuePair<string, RuntimeSegmentData>> GetEnumerator()
		{
			foreach(KeyValuePair<string, RuntimeSegmentData> kvp in connections)
				yield return kvp;
		}

		public IEnumerable<string> GetUnconnectedUIDs()
		{
			foreach(KeyValuePair<string, RuntimeSegmentData> kvp in connections)
			{
				if(kvp.Value == null)
					yield return kvp.Key;
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a uid that is not among this segment's connections.
		/// </summary>
		public string GetPathUID(string uid)
		{
			return connectionToPathId[uid];
		}

		private List<RuntimeSegmentData> _visited = new List<RuntimeSegmentData>();

		public float LengthOf(MazeTheme theme)
		{
			_visited.Clear();
			return GetLengthRecursive(this, theme, _visited);
		}

		// This uses a 'visited' list to make sure we don't end up in an infinite
		// recursive loop in case we happen to find a circle in our path.
		// (fingers crossed the path we take inside the circle is representative of the whole circle...)
		private float GetLengthRecursive(RuntimeSegmentData seg, MazeTheme theme, List<RuntimeSegmentData> visited) {
			if(visited.Contains(seg)) { return 0; }
			visited.Add(seg);

			float total = 0f;
			float count = 0f;
			
			foreach(var kvp in seg.connections) {
				if(kvp.Value != null) {
					// If this segment and the one we're looking at is in the different themes,
					// the time inbetween themes should not be taken into the theme time measure.
					float shortcutLength = seg.theme != theme 
											? 0f 
											: kvp.Value.entryDistance - seg.entryDistance;

					// Each linked child contributes its entry distance gap plus its own average
					// length. The node returns the mean over children, so branches of 10 and 30
					// give 20. Leaves and already visited nodes return 0.
					total += shortcutLength + GetLengthRecursive(kvp.Value, theme, visited);
					count++;
				}
			}

			if(count == 0) return 0;

			return total / count;
		}

		/// <summary>
		/// Collects this node and every node reachable from it, depth first, skipping nodes already
		/// in the list so cycles terminate.
		/// </summary>
		public void GetAllNodes(List<RuntimeSegmentData> allNodes) {
			if(!allNodes.Contains(this)) {
				allNodes.Add(this);
				foreach(var kvp in connections) {
					if(kvp.Value != null)
						kvp.Value.GetAllNodes(allNodes);
				}
			}
		}
		
		/// <summary>
		/// Sets the connection keyed uid to node and logs an error when this overwrites an existing
		/// link; returns false if the uid is absent. It returns right after the write, so the
		/// enumeration never continues over the modified dictionary.
		/// </summary>
		public bool TrySetUID(string uid, RuntimeSegmentData node)
		{
			foreach(var kvp in connections)
			{
				if(kvp.Key == uid)
				{
					if(kvp.Value != null)
						Debug.LogError(prefab.name + "> Replacing UID " + uid + ": connection was already linked to " + kvp.Value.prefab.name);
					connections[uid] = node;
					return true;
				}
			}
			return false;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
