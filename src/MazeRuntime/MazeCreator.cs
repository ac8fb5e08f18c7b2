/*
 * Builds and maintains a tree of maze segment objects from runtime segment data, attaching each
 * child segment to the end of its parent's exit path. An initial build creates the root plus
 * configuration.segmentDepth further levels and records, per segment, its data node, obstacle
 * objects and exit turn angles. It then deactivates segments whose summed turn angle from the root
 * exceeds cullAngle. As the runner advances, MoveToSegment deletes everything outside the new
 * root's subtree, grows the open frontier one segment per frame and re-runs visibility each time.
 * Outside the editor, obstacle creation is deferred through a static queue that Update drains two
 * actions per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MazeRuntime
{
    public class MazeCreator : MonoBehaviour
    {
        /// <summary>
        /// Shared by every MazeCreator instance and by the static Build overloads; holds pending
        /// obstacle creations in build order.
        /// </summary>
        private static Queue<System.Action> obstacleQueue = new Queue<System.Action>();

        private Segment currentRoot;
        [SerializeField]
        private MazeConfiguration configuration;
        /// <summary>
        /// These maps are kept in step with the live segments: RemoveAllNodesBefore drops entries
        /// for destroyed segments, and CalculateVisibility reads every walked exit's angle from
        /// segmentPathToAngle.
        /// </summary>
        private Dictionary<Segment, RuntimeSegmentData> segmentToRuntime = new Dictionary<Segment, RuntimeSegmentData>();
        private Dictionary<Segment, List<GameObject>> segmentToObstacles = new Dictionary<Segment, List<GameObject>>();
        private Dictionary<SegmentPath, float> segmentPathToAngle = new Dictionary<SegmentPath, float>();

        public Segment startSegment
        {
            get
            {
                return currentRoot;
            }
        }

        public Coroutine Initialize(RuntimeSegmentData data, LevelData levelData)
        {
            return BuildFromRuntime(data, levelData);
        }

        /// <summary>
        /// Builds synchronously and returns null; only obstacle creation outside the editor can
        /// finish later. The runtime and angle maps are replaced with fresh ones first.
        /// </summary>
        Coroutine BuildFromRuntime(RuntimeSegmentData root, LevelData levelData)
        {
            this.segmentToRuntime = new Dictionary<Segment, RuntimeSegmentData>();
            this.segmentPathToAngle = new Dictionary<SegmentPath, float>();
            currentRoot = BuildMaze(
                root,
                configuration.segmentDepth,
                null,
                this.segmentToRuntime,
                this.segmentPathToAngle,
                this.segmentToObstacles,
                levelData);
            // cullFrom equals the root, so visibility angles are summed from the root itself.
            CalculateVisibility(currentRoot, currentRoot, 0f);
            return null;
        }

        public void Clear()
        {
            // Stops any HandleQueue coroutine first so no pending build runs after the tree is
            // destroyed.
            StopAllCoroutines();
            DestroySegments(currentRoot);
            obstacleQueue.Clear();
            obstacleQueue.TrimExcess();
            segmentToRuntime.Clear();
            segmentPathToAngle.Clear();
            foreach (var pair in segmentToObstacles)
            {
                pair.Value.Clear();
                pair.Value.TrimExcess();
            }
            segmentToObstacles.Clear();
        }

        void OnDestroy()
        {
            // Clearing currentRoot first makes DestroySegments return at once, so teardown only
            // empties the queue and maps.
            currentRoot = null;
            Clear();
        }

        /// <summary>
        /// Recurses into every connected exit before destroying the segment itself; Unity defers
        /// the actual destruction to the end of the frame, so exits stay readable during the walk.
        /// </summary>
        void DestroySegments(Segment s)
        {
            if (s == null)
            {
                return;
            }
            foreach (var path in s.exits)
            {
                DestroySegments(path.connectedSegment);
            }
            Destroy(s.gameObject);
        }


        /// <summary>
        /// Both overloads build the whole reachable data tree (depth 10000) without recording
        /// angles or obstacle lists; the first also skips the runtime map.
        /// </summary>
        public static Segment Build(RuntimeSegmentData n, LevelData levelData)
        {
            return BuildMaze(n, 10000, null, null, null, null, levelData);
        }

        public static Segment Build(RuntimeSegmentData n, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, LevelData levelData)
        {
            return BuildMaze(n, 10000, null, segmentToRuntime, null, null, levelData);
        }

        /// <summary>
        /// Vector3.Angle gives the unsigned turn between the path's start and end tangents, 0 to
        /// 180 degrees: a straight path adds 0 and a right-angle bend adds 90. Dictionary.Add
        /// throws if the same path is recorded twice.
        /// </summary>
        static void AddAngle(SegmentPath p, Dictionary<SegmentPath, float> segmentPathToAngle)
        {
            segmentPathToAngle.Add(p, Vector3.Angle(p.beginDirection, p.endDirection));
        }

        static Segment BuildSegment(RuntimeSegmentData node, SegmentPath parent, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, Dictionary<SegmentPath, float> segmentPathToAngle)
        {
            // The node's prefab must carry a Segment component; the node's identifiers and spawn
            // data are copied onto it.
            GameObject p = (GameObject)Object.Instantiate(node.prefab);
            Segment m = p.GetComponent<Segment>();
            m.entryDistance = node.entryDistance;
            m.runtimeHazardIdentifier = node.hazardName;
            m.runtimeNodeIdentifier = node.id;
            if (segmentPathToAngle != null)
            {
                foreach (var path in m.exits)
                {
                    AddAngle(path, segmentPathToAngle);
                }
            }
            m.spawnData = node.serializedData.spawnData;
            m.runtimeID = node.id;
            if (segmentToRuntime != null)
                segmentToRuntime.Add(m, node);

            // A child starts where its parent's exit path ends and faces along that path's end
            // tangent. The exit is linked to it so tree walks can follow connectedSegment. A root
            // sits at the origin facing forward.
            if (parent != null)
            {
                m.position = parent.endPoint;
                m.direction = parent.endDirection;
                parent.connectedSegment = m;
            }
            else
            {
                m.position = Vector3.zero;
                m.direction = Vector3.forward;
            }
            return m;
        }

        static void BuildObstacles(RuntimeSegmentData node, Segment segment, Dictionary<Segment, List<GameObject>> segmentToObstacles, LevelData levelData)
        {
            // Every segment gets an obstacle list, even with no obstacles, so lookups in the map
            // succeed for it.
            if (segmentToObstacles != null)
                segmentToObstacles.Add(segment, new List<GameObject>());
            if (node.obstacles != null)
            {
                // Flushes obstacles still pending from earlier segments before queueing this
                // node's, so creation stays in build order.
                while (obstacleQueue.Count > 0)
                {
                    obstacleQueue.Dequeue().Invoke();
                }

                foreach (SerializedObstacleData obstacleData in node.obstacles)
                {
                    // With level data, an obstacle is skipped when its prefab is missing, or when
                    // the level data disables it by this segment's runtime id plus the obstacle
                    // id, or by -1 plus its obstacle-specific identifier. Without level data, only
                    // a missing prefab skips it.
                    if (levelData != null && 
                        (obstacleData.prefab == null || 
                        levelData.ShouldObstacleBeDisabled(segment.runtimeID, obstacleData.id, obstacleData.prefab) ||
                        levelData.ShouldObstacleBeDisabled(-1, obstacleData.obstacleSpecificIdentifier, obstacleData.prefab)))
                    {
                        continue;
                    }

                    if (obstacleData.prefab == null)
                        continue;

                    // The deferred creation parents the obstacle to the segment at its stored
                    // local pose, tags it with its ids and registers it with the segment's
                    // obstacle manager.
                    System.Action act = () =>
                    {
                        GameObject g = Instantiate(obstacleData.prefab) as GameObject;
                        if (segmentToObstacles != null)
                        {
                            if (segmentToObstacles.ContainsKey(segment))
                            {
                                segmentToObstacles[segment].Add(g);
                            }
                            else
                            {
                                Debug.Log("Missing segment: " + (segment == null ? "null" : segment.name));
                            }
                        }
                        if (g == null)
                        {
                            Debug.LogError("Invalid obstacleprefab in node: " + node.prefab.name);
                        }
                        g.AddComponent<RuntimeObstacleData>().SetData(segment.runtimeID, obstacleData.id, levelData, obstacleData.obstacleSpecificIdentifier);
                        g.transform.parent = segment.transform;
					    g.transform.localPosition = obstacleData.position;
                        g.transform.localRotation = obstacleData.rotation;
                        segment.obstacleManager.RegisterObstacle(new ObstacleData(segment, g, obstacleData));
                    };

                    // In the editor obstacles appear immediately; in a player they wait for Update
                    // or the next flush above.
                    if (UnityEngine.Application.isEditor)
                    {
                        act();
                    }
                    else
                    {
                        obstacleQueue.Enqueue(act);
                    }
                }
            }
        }

        /// <summary>
        /// depth counts the remaining levels below this one. Depth 0 builds only this segment,
        /// since its children are called with -1 and return null, so segmentDepth 7 gives the root
        /// plus seven levels.
        /// </summary>
        static Segment BuildMaze(RuntimeSegmentData node, int depth, SegmentPath parent, Dictionary<Segment, RuntimeSegmentData> segmentToRuntime, 
            Dictionary<SegmentPath, float> segmentPathToAngle, Dictionary<Segment, List<GameObject>> segmentToObstacles, LevelData levelData)
        {
            if (depth < 0)
            {
                return null;
            }
            depth--;
            Segment s = BuildSegment(node, parent, segmentToRuntime, segmentPathToAngle);
            BuildObstacles(node, s, segmentToObstacles, levelData);

            // Each entry pairs an exit key with its child data node; the key maps to a path uid,
            // which finds the matching exit on the instantiated segment.
            foreach (var pair in node)
            {
                SegmentPath exit = s.GetPathById(node.GetPathUID(pair.Key));
                BuildMaze(pair.Value, depth, exit, segmentToRuntime, segmentPathToAngle, segmentToObstacles, levelData);
            }
            return s;
        }

        /// <summary>
        /// s must have an obstacle list in segmentToObstacles; the objects are destroyed but their
        /// list entries stay.
        /// </summary>
        public void RemoveObstaclesForSegment(Segment s)
        {
            foreach (var obstacle in segmentToObstacles[s])
            {
                Destroy(obstacle);
            }
        }

        /// <summary>
        /// Destroys every segment reachable from current except the subtree rooted at before, which
        /// is left intact. The ancestors of before and all side branches go, and their map entries
        /// are removed. Obstacles are parented to their segment, so they are destroyed with it.
        /// </summary>
        void RemoveAllNodesBefore(Segment current, Segment before)
        {
            if (current == null || current == before)
            {
                return;
            }

            foreach (SegmentPath path in current.exits)
            {
                RemoveAllNodesBefore(path.connectedSegment, before);
            }

            segmentToRuntime.Remove(current);
            segmentToObstacles.Remove(current);
            foreach (SegmentPath path in current.exits)
            {
                segmentPathToAngle.Remove(path);
            }
            Destroy(current.gameObject);
        }

        /// <summary>
        /// A pending single-segment build: a data node and the open exit it will attach to.
        /// </summary>
        struct CreateOrder
        {
            public RuntimeSegmentData node;
            public SegmentPath path;
            public CreateOrder(RuntimeSegmentData node, SegmentPath path)
            {
                this.node = node;
                this.path = path;
            }
        }

        /// <summary>
        /// Searches up to configuration.segmentDepth levels for the nearest segments with an open
        /// exit. For such a segment, an order is queued for each open exit that has data, and the
        /// search does not descend further. Fully connected segments pass the search on to their
        /// children. The first call passes 0, which becomes 1, so with segmentDepth 7 the start and
        /// six levels below it are checked.
        /// </summary>
        void AddOneLevelAtEnd(Segment segment, int currentDepth, Queue<CreateOrder> orders)
        {
            currentDepth++;
            if (currentDepth > configuration.segmentDepth)
            {
                return;
            }
            bool shouldExit = false;
            foreach (var pair in segmentToRuntime[segment])
            {
                SegmentPath p = segment.GetPathById(segmentToRuntime[segment].GetPathUID(pair.Key));
                if (p == null)
                {
                    Debug.Log(segment.name + " error!", segment.gameObject);
                }
                if (p.connectedSegment == null)
                {
                    if (pair.Value != null)
                        orders.Enqueue(new CreateOrder(pair.Value, p));
                    // An open exit with no child data still stops the descent at this segment.
                    shouldExit = true;
                }
            }
            if (shouldExit)
            {
                return;
            }
            foreach (var child in segment.exits)
            {
                if (child.connectedSegment != null)
                    AddOneLevelAtEnd(child.connectedSegment, currentDepth, orders);
            }
        }

        /// <summary>
        /// Fills every open exit shallower than targetDepth, one segment each, then refreshes
        /// visibility from cullFrom down.
        /// </summary>
        void EnforceTreeDepth(Segment segment, Segment cullFrom, int currentDepth, int targetDepth, LevelData levelData)
        {
            if (currentDepth >= targetDepth)
            {
                return;
            }
            foreach (var pair in segmentToRuntime[segment])
            {
                SegmentPath p = segment.GetPathById(segmentToRuntime[segment].GetPathUID(pair.Key));
                if (p == null)
                {
                    Debug.Log(segment.name + " error!", segment.gameObject);
                }
                if (p.connectedSegment == null)
                {
                    if (pair.Value != null)
                    {
                        // Depth 0 builds just one segment; visibility is recomputed after each
                        // build so new segments follow the cull angle at once.
                        BuildMaze(pair.Value, 0, p, segmentToRuntime, segmentPathToAngle, segmentToObstacles, levelData);
                        CalculateVisibility(cullFrom, cullFrom, 0f);
                    }
                }
            }
            // Children are visited after the fill loop, so segments built here are deepened on the
            // same pass. Starting at 0 with target 7 fills exits down to seven levels below the
            // start.
            foreach (var child in segment.exits)
            {
                if (child.connectedSegment != null)
                    EnforceTreeDepth(child.connectedSegment, cullFrom, currentDepth + 1, targetDepth, levelData);
            }
        }

        /// <summary>
        /// Asks each connected segment's obstacle manager to reset, starting at the current root.
        /// </summary>
        public void ResetObstacles()
        {
            ResetObstaclesRecursive(startSegment);
        }

        void ResetObstaclesRecursive(Segment segment)
        {
            segment.obstacleManager.ResetObstacles();
            foreach (SegmentPath exit in segment.exits)
            {
                if (exit.connectedSegment != null)
                    ResetObstaclesRecursive(exit.connectedSegment);
            }
        }

        public void AddMissingSegments(LevelData levelData)
        {
            // Visibility is computed before filling, then again after every segment the fill adds.
            CalculateVisibility(startSegment, startSegment, 0f);
            EnforceTreeDepth(startSegment, startSegment, 0, configuration.segmentDepth, levelData);
        }

        /// <summary>
        /// segment becomes the new root and everything outside its subtree is removed. cullFrom
        /// must still be in segmentToRuntime, because growth starts from it and visibility angles
        /// are measured from it.
        /// </summary>
        public void MoveToSegment(Segment segment, Segment cullFrom, LevelData levelData)
        {
            if (segment == null)
            {
                return;
            }
            Queue<CreateOrder> queue = new Queue<CreateOrder>();
            RemoveAllNodesBefore(currentRoot, segment);
            AddOneLevelAtEnd(cullFrom, 0, queue);
            // Open exits are built one per frame by HandleQueue; if there are none, only
            // visibility is refreshed now.
            if (queue.Count > 0)
                StartCoroutine(HandleQueue(queue, segment, cullFrom, levelData));
            else
                CalculateVisibility(segment, cullFrom, 0f);
            currentRoot = segment;
        }

        /// <summary>
        /// Builds one queued segment per frame and recalculates visibility after each; Clear stops
        /// it through StopAllCoroutines.
        /// </summary>
        IEnumerator HandleQueue(Queue<CreateOrder> queue, Segment segment, Segment cullFrom, LevelData levelData)
        {
            while (queue.Count > 0)
            {
                CreateOrder o = queue.Dequeue();
                BuildMaze(o.node, 0, o.path, segmentToRuntime, segmentPathToAngle, segmentToObstacles, levelData);
                CalculateVisibility(segment, cullFrom, 0f);
                yield return null;
            }
        }

        /// <summary>
        /// Walks down from segment; until cullFrom is reached, nothing is shown or hidden and only
        /// angles are passed on. At cullFrom the angle resets to 0, and every later segment is
        /// active when its summed exit angles are at most cullAngle. With bends of 90, 90 and 60
        /// after cullFrom and cullAngle 230, the sums are 90, 180 and 240, so the third segment is
        /// hidden.
        /// </summary>
        void CalculateVisibility(Segment segment, Segment cullFrom, float angle)
        {
            if (segment == cullFrom)
            {
                angle = 0;
                cullFrom = null;
            }
            if (cullFrom == null)
                segment.gameObject.SetActive(Mathf.Abs(angle) <= configuration.cullAngle);
            foreach (SegmentPath p in segment.exits)
            {
                if (p.connectedSegment != null)
                    CalculateVisibility(p.connectedSegment, cullFrom, angle + Mathf.Abs(segmentPathToAngle[p]));
            }
        }

        /// <summary>
        /// Reactivates every connected segment from the root regardless of cullAngle; the next
        /// CalculateVisibility call applies culling again.
        /// </summary>
        public void SetAllSegmentsVisible()
        {
            SetSegmentsVisibleRecursive(startSegment);
        }

        void SetSegmentsVisibleRecursive(Segment segment)
        {
            segment.gameObject.SetActive(true);
            foreach (SegmentPath exit in segment.exits)
            {
                if (exit.connectedSegment != null)
                    SetSegmentsVisibleRecursive(exit.connectedSegment);
            }
        }

        /// <summary>
        /// Creates at most two deferred obstacles per frame; the count is read once, so the loop
        /// never dequeues past what was queued.
        /// </summary>
        void Update()
        {
            int count = obstacleQueue.Count;
            int perFrame = 2;
            for (int i = 0; i < Mathf.Min(perFrame, count); ++i)
            {
                obstacleQueue.Dequeue().Invoke();
            }
        }
    }
}
