/*
 * Lays out a tree of nodes for IMGUI drawing and hands each node's rect to a caller-supplied draw
 * callback. UpdateTree walks from the root and builds one visual per reachable node, giving each
 * child a horizontal offset from its parent so that siblings share the parent's span. A node's
 * width is the number of leaves below it. Positions come from summing offsets up the parent chain,
 * one unit down per level. Draw maps these positions to rects inside the draw area, and the
 * callback gets a lookup to find any other node's rect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TreeDrawer<T> where T : TreeDrawer<T>.TreeNode {
    public interface TreeNode {
        IEnumerable<TreeNodeConnection> connections { get; }
    }

    public interface TreeNodeConnection {
        T node { get; }
    }

    private class VisualNode {
        public readonly T data;
        public readonly VisualNode parent;
        /// <summary>
        /// Horizontal offset from the parent's center, in leaf-width units.
        /// </summary>
        public readonly float xOffset;

        public VisualNode(T data, VisualNode parent, float xOffset = 0) {
            this.data = data;
            this.parent = parent;
            this.xOffset = xOffset;
        }

        public Vector2 position {
            get {
                // Recomputed up the parent chain on every read: the root sits at y 0.1, each level
                // adds 1, and x is the sum of offsets along the path.
                if (parent == null) {
                    // base case
                    return new Vector2(xOffset, 0.1f);
                } else {
                    return parent.position + (new Vector2(xOffset, 1f));
                }
            }
        }
    }

    private List<VisualNode> visuals;
    public delegate void DrawNode(Rect totalArea, T node, Rect rect, Func<T, Rect> getNodeRect);

    public TreeDrawer(T beginNode) {
        UpdateTree(beginNode);
    }

    public void UpdateTree(T beginNode) {
        visuals = new List<VisualNode>();
        visuals.Clear();
        // A null root leaves the list empty, so Draw draws nothing.
        if (beginNode == null) {
            return;
        }

        var rootVisual = new VisualNode(beginNode, null);
        visuals.Add(rootVisual);
        AddChildren(rootVisual);
    }

    private void AddChildren(VisualNode visual) {
        var children = GetChildren(visual.data);

        // gets the total with of all the subtree
        var totalWidth = children.Select(child => GetWidth(child)).Sum();
        
        // this is the starting offset for the first child
        float position = -(totalWidth / 2f);

        // Children are laid out left to right from the start offset. Example: widths 1 and 2 give
        // a total of 3 and a start of -1.5, so the offsets are -1 and 0.5, centered under the
        // parent.
        foreach (var child in children) {

            // get the width, and add half of it (distance inside of the child node until hits its edge)
            // this is the offset from the current position
            var width = GetWidth(child);
            var xOffset = position + (width / 2f);

            // now we can create and add the created visual in
            var childVisual = new VisualNode(child, visual, xOffset);
            visuals.Add(childVisual);
            AddChildren(childVisual);

            // move the position cursor by the width of the node
            position += width;
        }
    }

    /// <summary>
    /// A leaf counts as 1. The width is recomputed recursively on every call, including once more
    /// for each child during layout.
    /// </summary>
    private int GetWidth(T beginNode) {
        var children = GetChildren(beginNode);
        if (!children.Any()) {
            return 1;
        }

        return children.Select(child => GetWidth(child)).Sum();
    }

    private Rect GetNodeRect(Rect drawArea, Vector2 drawOffset, Rect nodeSize, VisualNode visualNode) {
        if (visualNode == null) {
            // Nodes not found in the tree get an empty rect at the origin.
            return new Rect(0, 0, 0, 0);
        }

        // One position unit spans 1.1 node widths horizontally and 1.3 node heights vertically,
        // with x zero at the draw area's horizontal middle, before drawOffset shifts everything.
        Vector2 screenCenter = new Vector2(drawArea.width*0.5f, nodeSize.height*0.5f); //screencenter
        return RectExtensions.SetCenter(nodeSize,
            new Vector2(screenCenter.x + visualNode.position.x * nodeSize.width * 1.1f, screenCenter.y + visualNode.position.y * nodeSize.height * 1.3f) + drawOffset);
    }

    private IEnumerable<T> GetChildren(T node) {
        return node.connections.Where(c => {
            if (c.node == null)
                return false;
            // Destroyed Unity objects compare equal to null only through UnityEngine.Object's
            // overloaded ==, so the cast is needed to skip them.
            if (c.node is UnityEngine.Object && (c.node as UnityEngine.Object) == null) {
                return false;
            }
            return true;
        }).Select(c => c.node);
    }

    private VisualNode GetVisualNode(T data) {
        // Linear search by Equals, so the first visual wins if the same data appears twice.
        return visuals.Where(v => v.data.Equals(data)).FirstOrDefault();
    }

    public void Draw(Rect drawArea, Vector2 drawOffset, Rect nodeSize, DrawNode drawNode) {
        // Rects are relative to drawArea inside this GUI group, which is closed after all nodes
        // are drawn.
        GUI.BeginGroup(drawArea);
        for (int i = 0; i < visuals.Count; i++) {
            drawNode(
                totalArea: drawArea,
                node: visuals[i].data,
                rect: GetNodeRect(drawArea, drawOffset, nodeSize, visuals[i]),
                getNodeRect: (data) => {
                    return GetNodeRect(drawArea, drawOffset, nodeSize, GetVisualNode(data));
                }
            );
        }
        GUI.EndGroup();
    }
}
