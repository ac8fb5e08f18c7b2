/*
 * Inspector settings for maze building: segment tree depth, obstacle depth and visibility cull
 * angle.
 */
using UnityEngine;

public class MazeConfiguration : MonoBehaviour 
{
	public SecureInt segmentDepth = new SecureInt(7);
	public SecureInt obstacleDepth = new SecureInt(3);
	public SecureFloat cullAngle = new SecureFloat(230);
}
