/*
 * Holds a segment's main path and side paths and draws them as gizmos. The main path is yellow,
 * and each side path gets a blue sphere on the main path at its changePoint, treated as progress
 * along it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SegmentPathContainer : MonoBehaviour 
{
    [SerializeField]
    private SegmentPath _mainPath;
    [SerializeField]
    private SideSegmentPath[] _sidePaths;

    public SegmentPath mainPath 
    {
        get { return _mainPath; }
        set { _mainPath = value; }
    }

    public IEnumerable<SideSegmentPath> sidePaths
    {
        get { return _sidePaths; }
        // Copies the given sequence into a new array, so later changes to the source do not affect
        // it.
        set { _sidePaths = new List<SideSegmentPath>(value).ToArray(); }
    }

    void OnDrawGizmos()
    {
        if (mainPath != null)
        {
            mainPath.DrawGizmos(Color.yellow);
        }
        foreach (var child in sidePaths)
        {
            Color prevColor = Gizmos.color;
            Gizmos.color = Color.blue;

            if (mainPath != null && child != null)
            {
                Gizmos.DrawSphere(mainPath.GetPosition(child.changePoint), .5f);
            }

            Gizmos.color = prevColor;
            if (child != null)
            {
                child.DrawGizmos();
            }
        }
    }
}
