/*
 * Static helpers that pack an XZ offset into a color's red and green channels, mapping -1..1 to
 * 0..1 and back. A third helper turns an offset into a direction in the space of the given normal
 * and tangent.
 */
using UnityEngine;

public class River : MonoBehaviour
{
	public static Vector3 ColorToOffsetVector(Color c)
    {
		return new Vector3(c.r * 2 - 1, 0, c.g * 2 - 1);
	}

    public static Color OffsetVectorToColor(Vector3 offset, Color baseColor)
    {
		baseColor.r = (offset.x + 1) / 2;
		baseColor.g = (offset.z + 1) / 2;
		return baseColor;
	}

    public static Vector3 OffsetToDirection(Vector3 offset, Vector3 normal, Vector4 tangent)
    {
		normal = Vector3.Normalize(normal);
		Vector3 _tangent = Vector3.Normalize(tangent);
		// tangent.w carries the handedness sign and flips the binormal when it is negative.
		Vector3 binormal = Vector3.Cross(normal, _tangent).normalized * tangent.w;
		return offset.x * binormal + offset.y * normal + offset.z * _tangent;
	}
}
