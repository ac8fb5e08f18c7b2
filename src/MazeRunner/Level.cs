/*
 * A level asset that lists hazard nodes and turns them into one linked graph of runtime segments.
 * Conversion runs through the implicit RuntimeSegmentData operator, which Convert and
 * GetAllSegments also reach. The result is cached in firstSegment until ClearRuntimeData.
 * Conversion converts each hazard in order, numbers its segments, and links open exits to later
 * hazards by connection jumps. It then thins coins, gems and clues toward per-type targets and, if
 * the player has the coin_doubler achievement, turns coins into rubies. Runtime queries walk the
 * cached graph; the Exact counts read hazard handles instead.
 */
using System;
using System.Collections.Generic;
using MazeRuntime;
using System.Linq;
using UnityEngine;

namespace MazeRunner
{
	public class Level : ConvertibleScriptableObject<RuntimeSegmentData>
	{
		public enum Type
		{
			NORMAL,
			TIMED,
			BlockHazards
		}


		[SerializeField]
		private Level.Type _type;


		public bool useCustomName;
		[SerializeField]
		private SerializedString customName;


		[SerializeField]
		private int _targetNumberOfCoins = 100;
		[SerializeField]
		private int _targetNumberOfDiamonds = 4;
		[SerializeField]
		private int _targetNumberOfClues = 5;
		[SerializeField]
		private float _timedRunFraction = 0.9f;


		[SerializeField]
		private int _sequenceNumber = 1;


		[SerializeField]
		private LevelHazardNode[] _hazardNodes;


		/// <summary>
		/// This is a lazy cache built by obstacleLimits. The target setters null it so that it is
		/// rebuilt with the new values.
		/// </summary>
		private Dictionary<System.Type, int> _obstacleLimits;


		public const int HAZARD_STEP_ID = 10000;


		public struct ObstacleID <T>
		{
			public readonly T obstacle;
			public readonly int obstacleID;
			public readonly int segmentID;


			public ObstacleID (T obstacle, int obstacleID, int segmentID)
			{
				this.obstacle = obstacle;
				this.segmentID = segmentID;
				this.obstacleID = obstacleID;
			}
		}


		private Level ()
		{}


		public bool isRatingLevel
		{
			get {
				// True when sequenceNumber is 5, 30, 55 and so on. For negative numbers the C#
				// remainder is never 5, so they never qualify.
				return sequenceNumber % 25 == 5;
			}
		}





		public float timedRunFraction
		{
			get {
				return this._timedRunFraction;
			}
			set {
				this._timedRunFraction = value;
			}
		}


		public int targetNumberOfCoins
		{
			get {
				return 100000;
			}
			set	{
				this._targetNumberOfCoins = value;
				this._obstacleLimits = null;
			}
		}


		public int targetNumberOfGems
		{
			get {
				return this._targetNumberOfDiamonds;
			}
			set {
				this._targetNumberOfDiamonds = value;
				this._obstacleLimits = null;
			}
		}


		public int targetNumberOfClues
		{
			get {
				return this._targetNumberOfClues;
			}
			set {
				this._targetNumberOfClues = value;
				this._obstacleLimits = null;
			}
		}


		public Level.Type type
		{
			get {
				return this._type;
			}
			set {
				this._type = value;
			}
		}


		public int sequenceNumber
		{
			get {
				return this._sequenceNumber;
			}
			set {
				this._sequenceNumber = value;
			}
		}


		public string identifier
		{
			get {
				return this.name;
			}
		}


		public StringItem LevelName
		{
			get {
				// Without a custom name, the sequence number is shown as plain unlocalized text.
				return (!this.useCustomName) ? new UnlocalizedStringItem(this.sequenceNumber.ToString(), StringItem.Effect.NoEffect) : (StringItem)this.customName;
			}
		}


		public IList<LevelHazardNode> hazardNodes
		{
			get {
				return this._hazardNodes;
			}
			set
			{
				// Copies the incoming sequence into a new array, so later changes to the caller's
				// list do not touch the level.
				this._hazardNodes = new List<LevelHazardNode>(value).ToArray();
			}
		}


		/// <summary>
		/// This is the cached head of the converted graph. While it is null, runtime queries report
		/// nothing.
		/// </summary>
		private RuntimeSegmentData firstSegment;


		private Dictionary<System.Type, int> obstacleLimits
		{
			get {
				if (this._obstacleLimits == null)
				{


					this._obstacleLimits = new Dictionary<System.Type, int>
					{
						{
							typeof(PickupCoin),
							this.targetNumberOfCoins
						},
						{
							typeof(PickupGem),
							this.targetNumberOfGems
						},
						{
							typeof(PickupClue),
							this.targetNumberOfClues
						}
					};
				}
				return this._obstacleLimits;
			}
		}


		public void ClearRuntimeData ()
		{
			foreach (var node in this.hazardNodes)
			{
				node.hazardHandle.ClearRuntimeData();
			}
			// Dropping the cache makes the next conversion rebuild everything, including ids,
			// limits and ruby swaps.
			firstSegment = null;
		}


		public override RuntimeSegmentData Convert()
		{
			// Returning this triggers the implicit operator below, which converts the level or
			// returns the cached result.
			return this;
		}


		public static Level Create (Level.Type type)
		{
			Level level = ScriptableObject.CreateInstance<Level>();
			level.type = type;
			return level;
		}


		public static Level Create (Level.Type type, params LevelHazardNode[] nodes)
		{
			Level level = Level.Create(type);
			level.hazardNodes = nodes;
			return level;
		}


		public static Level Create (Level.Type type, List<HazardHandle> hazards)
		{
			LevelHazardNode[] nodes = new LevelHazardNode[hazards.Count];
			for (int i = 0; i < hazards.Count; i++)
			{
				nodes[i] = new LevelHazardNode(hazards[i]);
			}
			return Level.Create(type, nodes);
		}


		/// <summary>
		/// Returns early when a cached head exists. Otherwise it converts each hazard with a start
		/// time equal to the sum of the earlier hazards' AverageLength. For example, lengths 50 and
		/// 80 give start times 0, 50 and 130. The first converted hazard's start becomes the head.
		/// Because the field is passed by ref, it is set on the level during the loop. A node
		/// instance listed twice makes Dictionary.Add throw.
		/// </summary>
		private static RuntimeSegmentData ConvertToRuntimeSegment (Level l, ref RuntimeSegmentData firstSegment)
		{
			if (firstSegment != null)
			{
				return firstSegment;
			}
			Debug.Log("CONVERTING LEVEL: " + l.identifier);
			Dictionary<LevelHazardNode, List<RuntimeSegmentData>> segmentsPerHazard = new Dictionary<LevelHazardNode, List<RuntimeSegmentData>>();
			IList<LevelHazardNode> nodes = l.hazardNodes;
			List<RuntimeSegmentData> allSegments = new List<RuntimeSegmentData>();
			float hazardStartTime = 0f;


			foreach (LevelHazardNode node in nodes)
			{
				RuntimeSegmentData levelStart = Hazard.ConvertWithTime(node.hazardHandle.Hazard, hazardStartTime);
				List<RuntimeSegmentData> allSegsInHazard = new List<RuntimeSegmentData>();
				levelStart.GetAllNodes(allSegsInHazard);
				allSegments.AddRange(allSegsInHazard);
				
				if (firstSegment == null)
					firstSegment = levelStart;
				
				segmentsPerHazard.Add(node, allSegsInHazard);
				
				hazardStartTime += node.hazardHandle.AverageLength;
			}
			
			int hazardIndex = 0;
			foreach (KeyValuePair<LevelHazardNode, List<RuntimeSegmentData>> pair in segmentsPerHazard)
			{
				++hazardIndex;
				
				int idCounter = 0;
				foreach (RuntimeSegmentData node in pair.Value)
				{
					// Each id is the hazard's 1-based enumeration index times 10000 plus the
					// segment's position in that hazard. The third segment of the second hazard
					// gets 20002. Ids stay distinct while each hazard has fewer than 10000
					// segments.
					node.id = hazardIndex * Level.HAZARD_STEP_ID + idCounter++;
				}
				
				LinkExternalConnections(pair.Key, pair.Value, nodes, segmentsPerHazard);
			}

			LimitObjects(l, allSegments);


			if (WalletHelper.Wallet.HasAchievement("coin_doubler"))
			    ApplyCoinDoubler(allSegments);

			return firstSegment;
		}

		/// <summary>
		/// For each segment, it finds every coin's nearest lane and path time by testing each exit
		/// path at each lane offset. It sorts the coins along the path and alternates per lane. The
		/// first coin seen in a lane stays a coin, the next becomes a ruby, and so on. The per-lane
		/// flags live outside the segment loop, so the alternation continues across segment
		/// boundaries.
		/// </summary>
		private static void ApplyCoinDoubler(List<RuntimeSegmentData> allSegments)
		{
			var coinsRotatedLastTime = new Dictionary<int, bool>();

			foreach(var segment in allSegments)
			{
				Segment seg = segment.prefab.GetComponent<Segment>();
				var coinsInRow = segment
					.obstacles
					.Where(od => od.prefab == CoinLibrary.CoinPrefab)
					.Select(od => {
					//fill out metadata for sorting coins (curve time, lane)
					//so we can do distributing coin pickups
					Vector3 pos = seg.trans.TransformPoint(od.position);

					float minDist = float.PositiveInfinity;
					float curveTime = 0f;
					int segLane = 0;
					foreach(SegmentPath path in seg.exits)
					{
						//get path info based on path
						//get distance between coin and path
						float pathCoinTime = path.GetTime(pos);
						
						Vector3 pathPosAtT = path.GetPosition(pathCoinTime);
						Vector3 pathDirAtT = path.GetDirection(pathCoinTime);
						
						//for each lane on the path figure out the lane position, compare the lane position to the current position
						for(int lane = seg.laneRange.min; lane <= seg.laneRange.max; ++lane)
						{
							// The sideways offset is perpendicular to the path direction, scaled
							// by the lane index, so lane 0 lies on the path itself.
							Vector3 laneOffset = Vector3.Cross(pathDirAtT, Vector3.up) * lane * GameCore.LANE_SIZE;
							Vector3 lanePos = pathPosAtT + laneOffset;
							
							// Squared distances are enough to find the nearest lane and avoid a
							// square root.
							float sqrDist = Vector3.SqrMagnitude(lanePos - pos);
							if(sqrDist < minDist)
							{
								//if we found a new shortest dist, record its time and its lane 
								minDist = sqrDist;
								curveTime = pathCoinTime;
								segLane = lane;
							}
						}
					}

					return new { obstacleData = od, curveTime = curveTime, lane = segLane };
				}).OrderBy(co => co.curveTime);

				foreach(var co in coinsInRow)
				{
					if(!coinsRotatedLastTime.ContainsKey(co.lane))
						coinsRotatedLastTime.Add(co.lane, false);
					else if(coinsRotatedLastTime[co.lane])
					{
						//set its prefabName to the ruby prefab
						co.obstacleData.prefabName = CoinLibrary.RubyPrefab.name;
					}

					coinsRotatedLastTime[co.lane] = !coinsRotatedLastTime[co.lane];
				}
			}

		}


		/// <summary>
		/// Segments are walked from last to first. For each limited type, a stride of exact count
		/// divided by target keeps every stride-th obstacle until the target is used up. For
		/// example, 12 clues with a target of 4 gives stride 3, so obstacles 0, 3, 6 and 9 in walk
		/// order are kept. Each segment then gets its kept count through SetLimit, along with the
		/// shared seeded Random and the remaining budget.
		/// </summary>
		private static void LimitObjects (Level l, List<RuntimeSegmentData> allSegments)
		{
			List<RuntimeSegmentData> reversedSegments = new List<RuntimeSegmentData>(allSegments.Count);
			for (int i = allSegments.Count - 1; i >= 0; --i)
			{
				reversedSegments.Add(allSegments[i]);
			}


			// Seeding from the level name's hash makes the choices depend on the level instead of
			// on the clock.
			System.Random random = new System.Random(l.identifier.GetHashCode());
			PickupClue.ResetPool();


			foreach (KeyValuePair<System.Type, int> limits in l.obstacleLimits)
			{
				int exactObstacleCount = l.GetNumberOfObstaclesOfTypeExact(limits.Key);
				// If the hazards hold fewer than the target, only a warning is logged and no
				// SetLimit calls are made for that type.
				if (exactObstacleCount < limits.Value)
				{
					Debug.LogWarning("Level does not contain sufficient " +
					                 limits.Key.ToString() + 
					                 " to match desired amount: " +
					                 limits.Value.ToString() + 
					                 " (level has " +
					                 exactObstacleCount + ")");
				}
				else
				{
					int remainingObsNum = limits.Value;
					// In this branch the count is at least the target. With a positive target the
					// stride is therefore at least 1, so the modulo below never divides by zero.
					int globalObsNum = remainingObsNum > 0 ? exactObstacleCount / remainingObsNum : 0;
					int globalCounter = 0;
					int exactCount = 0;
					foreach (RuntimeSegmentData segment in reversedSegments)
					{
						int numObssOnThisSegment = 0;
						int localObsCount = -1;
						if (remainingObsNum > 0)
						{
							localObsCount = segment.CountObstacles(limits.Key);
							exactCount += localObsCount;
							for (int i = 0; i < localObsCount; ++i)
							{
								if (globalCounter == 0)
								{
									++numObssOnThisSegment;
									--remainingObsNum;
									if (remainingObsNum == 0)
									{
										break;
									}
								}
								globalCounter = (globalCounter + 1) % globalObsNum;
							}
						}
						segment.SetLimit(limits.Key, numObssOnThisSegment, random, remainingObsNum);
					}
				}
			}
		}


		/// <summary>
		/// The unconnected uids are copied to a list first, so the loop does not enumerate a
		/// sequence that TrySetUID may change. IndexOf finds the first position of the node.
		/// </summary>
		private static void LinkExternalConnections (LevelHazardNode node, List<RuntimeSegmentData> segments, IList<LevelHazardNode> nodes, Dictionary<LevelHazardNode, List<RuntimeSegmentData>> segmentsPerHazard)
		{
			foreach (RuntimeSegmentData segment in segments)
			{
				var unconnectedUIDs = new List<string>(segment.GetUnconnectedUIDs());
				foreach (var segUid in unconnectedUIDs)
				{
					LinkSpecificExternalConnection(segment, segUid, nodes.IndexOf(node), nodes, segmentsPerHazard);
				}
			}
		}


		/// <summary>
		/// The target defaults to the next hazard. A connection with a matching uid replaces it
		/// with nodeIndex + connectionJump, clamped at 0, and the last match wins. For example, at
		/// index 2 a jump of 3 targets 5 and a jump of -5 targets 0. A target past the end leaves
		/// the exit open. Otherwise the exit is linked to the first segment collected for that
		/// hazard.
		/// </summary>
		private static void LinkSpecificExternalConnection (RuntimeSegmentData segment, string segUid, int nodeIndex, IList<LevelHazardNode> nodes, Dictionary<LevelHazardNode, List<RuntimeSegmentData>> segmentsPerHazard)
		{
			int exitIndex = nodeIndex + 1;
			foreach (LevelHazardNodeConnection connection in nodes[nodeIndex].connections)
			{
				if (connection.uid == segUid)
				{
					exitIndex = Mathf.Max(0, nodeIndex + connection.connectionJump);
				}
			}
			if (exitIndex >= nodes.Count)
				return;


			LevelHazardNode nextNode = nodes[exitIndex];
			RuntimeSegmentData firstSegment = segmentsPerHazard[nextNode][0];
			segment.TrySetUID(segUid, firstSegment);
		}


		public float GetLength ()
		{
			float totalLength = 0f;
			if (hazardNodes != null)
			foreach (LevelHazardNode node in hazardNodes)
			{
				totalLength += node.hazardHandle.AverageLength;
			}
			return totalLength;
		}


		/// <summary>
		/// Once converted, floods distance is timed at the floods speed and the rest at the move
		/// speed. For example, length 1000, floods 200, speeds 10 and 5 give 80 + 40 = 120. Before
		/// conversion, all length uses the move speed.
		/// </summary>
		public float GetDuration(float averageMoveSpeed, float averageFloodsSpeed)
		{
			float totalDuration = 0f;
			float totalLength = this.GetLength();
			if (this.firstSegment != null)
			{
				float floodsLength = this.firstSegment.LengthOf(MazeTheme.THE_FLOODS);
				totalLength -= floodsLength;
				totalDuration = totalLength / averageMoveSpeed + floodsLength / averageFloodsSpeed;
			}
			else
			{
				totalDuration = totalLength / averageMoveSpeed;
			}
			return totalDuration;
		}


		/// <summary>
		/// Maps the pickup types to currencies. Any other type, or missing hazardNodes, yields 0.
		/// </summary>
		public int GetNumberOfObstaclesOfTypeExact (System.Type type)
		{
			int count = 0;
			if (hazardNodes != null)
			{
				if (type == typeof(PickupCoin))
				{
					return GetNumberOfObstaclesOfTypeExact(WalletHelper.CurrencyTypes.Coin);
				} 
				else if (type == typeof(PickupClue))
				{
					return GetNumberOfObstaclesOfTypeExact(WalletHelper.CurrencyTypes.Clue);
				}
				else if (type == typeof(PickupGem))
				{
					return GetNumberOfObstaclesOfTypeExact(WalletHelper.CurrencyTypes.Gem);
				}
			} else
			{
				return 0;
			}
			return count;
		}


		public int GetNumberOfObstaclesOfTypeExact (WalletHelper.CurrencyTypes type)
		{
			int count = 0;
			if (hazardNodes != null)
			{
				foreach (var node in this.hazardNodes)
				{
					switch (type)
					{
						case WalletHelper.CurrencyTypes.Coin:
						count += node.hazardHandle.Coins;
						break;
						case WalletHelper.CurrencyTypes.Clue:
						count += node.hazardHandle.Clues;
						break;
						case WalletHelper.CurrencyTypes.Gem:
						count += node.hazardHandle.Gems;
						break;
					}
				}
				return count;
			} 
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// Counts come from the converted graph, so this returns 0 before conversion or after
		/// ClearRuntimeData.
		/// </summary>
		public int GetRuntimeCount (System.Type type)
		{
			if (this.firstSegment == null)
				return 0;
			
			List<RuntimeSegmentData> allSegments = new List<RuntimeSegmentData>();
			this.firstSegment.GetAllNodes(allSegments);
			
			int c = 0;
			foreach (RuntimeSegmentData runtimeSegment in allSegments)
			{
				c += runtimeSegment.CountObstacles(type);
			}
			return c;
		}


		public List<SerializedObstacleData> GetAllObstacles (System.Type type)
		{
			List<SerializedObstacleData> allObstacles = new List<SerializedObstacleData>();
			if (this.firstSegment == null)
				return allObstacles;
			
			List<RuntimeSegmentData> allSegments = new List<RuntimeSegmentData>();
			this.firstSegment.GetAllNodes(allSegments);
			
			foreach (RuntimeSegmentData runtimeSegment in allSegments)
			{
				allObstacles.AddRange(runtimeSegment.EnumerateObstacles(type));
			}
			return allObstacles;
		}


		/// <summary>
		/// Converts first if needed, so unlike the queries above it always returns the full graph.
		/// </summary>
		public List<RuntimeSegmentData> GetAllSegments ()
		{
			ConvertToRuntimeSegment(this, ref this.firstSegment);
			
			List<RuntimeSegmentData> allSegments = new List<RuntimeSegmentData>();
			this.firstSegment.GetAllNodes(allSegments);
			
			return allSegments;
		}


		public bool ContainsTheme (MazeTheme theme)
		{
			// Assumes hazardNodes is set. A hazard matches if the theme is at either its entry or
			// its exit.
			for (int i = 0; i < hazardNodes.Count; i++)
			{
				HazardHandle h = this.hazardNodes[i].hazardHandle;
				if (h.entryTheme == theme || h.exitTheme == theme)
					return true;
			}
			return false;
		}


		public int GetNumberOfObstaclesOfType (WalletHelper.CurrencyTypes cType)
		{
			// Currencies other than Clue, Gem and Coin map to PickupBoost, which has no limit
			// entry, so the exact count is returned unchanged.
			var obstType = cType==WalletHelper.CurrencyTypes.Clue ? typeof(PickupClue) : cType==WalletHelper.CurrencyTypes.Gem ? typeof(PickupGem) : cType==WalletHelper.CurrencyTypes.Coin ? typeof(PickupCoin) : typeof(PickupBoost);
			int exactNum = GetNumberOfObstaclesOfTypeExact(cType);
			if (!this.obstacleLimits.ContainsKey(obstType)) {
				return exactNum;
			}
			// A limited type reports at most its target. For example, 7 gems with a target of 4
			// reports 4.
			return Mathf.Min(exactNum, this.obstacleLimits[obstType]);
		}


		public static implicit operator RuntimeSegmentData (Level l)
		{
			return Level.ConvertToRuntimeSegment(l, ref l.firstSegment);
		}
	}
}
