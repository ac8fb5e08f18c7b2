/*
 * Holds the transforms, assigned in the editor, where child-area markers are placed, and draws
 * each one in the scene view as a short cyan stalk topped by a small sphere.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaMapChildLocations : MonoBehaviour
{
    [SerializeField] private Transform[] childAreaLocations = new Transform[0];

    public IEnumerable<Transform> Locations
    {
        get { return childAreaLocations; }
    }

    private void OnDrawGizmos()
    {
        foreach (var loc in Locations)
            DrawLocationGizmo(loc.position, Color.cyan);
    }

    private void DrawLocationGizmo(Vector3 position, Color color)
    {
        Gizmos.color = color;
        var offset = Vector3.up * 0.3f;
        Gizmos.DrawLine(position, position + offset);
        Gizmos.DrawSphere(position + offset, 0.02f);
        // Gizmos.color is shared drawing state, so it is set back to white for whatever draws
        // next.
        Gizmos.color = Color.white;
    }
}
