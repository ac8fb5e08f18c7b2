/*
 * Holds one hazard asset: a root serialized segment whose connections form a tree, plus difficulty
 * and entry, exit and label themes. Enumerating a hazard walks every segment reachable from the
 * root, and the obstacle count, exit listing and exit count are built on that walk. Conversion to
 * runtime segment data goes through the implicit operator, which passes the root segment, the
 * asset name and a start distance. The average length is delegated to the root segment's own
 * recursive calculation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SegmentId = System.String;
using ConnectionId = System.String;
using Countable = System.Int32;
using UnityEngine;

// contanes serialized stelements from a bunch of segments aswell as studio-like data
public class Hazard : ConvertibleScriptableObject<MazeRuntime.RuntimeSegmentData>, IEnumerable<SerializedSegmentData> {
    [SerializeField] private float _difficulty;
    [SerializeField] private SerializedSegmentData _segment;
    [SerializeField] private MazeTheme _entryTheme;
    [SerializeField] private MazeTheme _exitTheme;
    [SerializeField] private MazeThemeLabel _themeLabel;

    // concrete hazards should not be createble
    private Hazard() { }

    // IEnumerable which always returns the IEnumerator of type SerializedSeqmentData
    IEnumerator IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }

    public float difficulty {
        get {
            return _difficulty;
        }
        set {
            _difficulty = value;
        }
    }

    // public api to interact with the current segments
    public SerializedSegmentData serializedSegment {
        get { return _segment; }
        set { _segment = value; }
    }

    public MazeTheme entryTheme {
        get { return _entryTheme; }
        set { _entryTheme = value; }
    }


    public MazeTheme exitTheme {
        get { return _exitTheme; }
        set { _exitTheme = value; }
    }

    public MazeThemeLabel themeLabel {
        get { return _themeLabel; }
        set { _themeLabel = value; }
    }

    // compile nested data in a runtime readable tree structure
    public override MazeRuntime.RuntimeSegmentData Convert() {
        // Returning this goes through the implicit operator below, so Convert always builds
        // runtime data with a start distance of zero.
        return this;
    }

    public int GetNumberOfObstaclesOfTypeExact<T>() {
        return GetNumberOfObstaclesOfTypeExact(typeof(T));
    }

    public int GetNumberOfObstaclesOfTypeExact(Type type) {
        int total = 0;
        // Walks every reachable segment; each obstacle whose prefab loads and has a component of
        // the type on itself or a child, inactive ones included, adds one.
        foreach (var s in this) {
            foreach (var o in s.obstacles) {
                if (o.prefab != null) {
                    if (o.prefab.GetComponentInChildren(type, true) != null) {
                        total++;
                    }
                }
            }
        }
        return total;
    }

    public static Hazard Create() {
        return ScriptableObject.CreateInstance<Hazard>();
    }

    // implementation of the IEnumerable interface above
    public IEnumerator<SerializedSegmentData> GetEnumerator() {
        // Depth-first with an explicit stack: children pushed in array order pop in reverse, so
        // the last connection of a segment is visited first. Nothing tracks visited segments, so a
        // segment reachable through two connections is yielded twice.
        var nodesToCheck = new Stack<SerializedSegmentData>();
        if (serializedSegment != null)
            nodesToCheck.Push(serializedSegment);

        while (nodesToCheck.Count > 0) {
            var node = nodesToCheck.Pop();
            yield return node;
            foreach (var connection in node.connections) {
                if (connection.node != null) {
                    nodesToCheck.Push(connection.node);
                }
            }
        }
    }

    public float AverageHazardLength() {
        // Zero without a root; otherwise the average over paths that GetLengthRecursive computes,
        // not a sum of all paths.
        if (serializedSegment == null) return 0.0f;

        return serializedSegment.GetLengthRecursive();
    }

    public int ExitCount() {
        int total = 0;
        // Counts by running the full exit enumeration, so each call walks the whole tree again.
        foreach (var _ in GetExitIDs()) {
            total++;
        }
        return total;
    }

    public IEnumerable<string> GetExitIDs() {
        foreach (var segment in this) {
            foreach (var connection in segment.connections) {
                // A connection with no node attached is an open exit of the hazard, identified by
                // its connectionUid.
                if (connection.node == null) {
                    yield return connection.connectionUid;
                }
            }
        }
    }

    // converts each serialized segment to a runtime counter part
    public static MazeRuntime.RuntimeSegmentData ConvertWithTime(Hazard h, float startDistance) {
        // The asset's name is passed to the runtime data beside the root segment and the given
        // start distance.
        return new MazeRuntime.RuntimeSegmentData(h.serializedSegment, h.name, startDistance);
    }

    public static implicit operator MazeRuntime.RuntimeSegmentData(Hazard h) {
        return ConvertWithTime(h, 0f);
    }
}
