using System;
using UnityEngine;

/// <summary>
/// A curve made of cubic Bezier pieces joined end to end, in the local space of the transform its
/// path refers to. Time runs from 0 at the origin to 1 at the destination, each piece taking an
/// equal share of it.
/// </summary>
[Serializable]
public class CompoundCurve {

	public struct Point {
		public float curveTime;
		public Vector3 curvePosition;
	}

	private const int LengthSteps = 20;

	public string name;

	/// <summary>
	/// The origin, then for each piece two control points and its end: 3n + 1 points for n pieces.
	/// </summary>
	[SerializeField] private Vector3[] points;

	private int pieces {
		get { return (points.Length - 1) / 3; }
	}

	public Vector3 origin {
		get { return points[0]; }
	}

	public Vector3 destination {
		get { return points[points.Length - 1]; }
	}

	public float length {
		get {
			float total = 0;
			int steps = LengthSteps * pieces;
			for (int i = 0; i < steps; i++) {
				total += Vector3.Distance(Evaluate((float)i / steps), Evaluate((float)(i + 1) / steps));
			}
			return total;
		}
	}

	/// <summary>
	/// The piece that time t falls in and t within it.
	/// </summary>
	private int Piece(float t, out float u) {
		float scaled = Mathf.Clamp01(t) * pieces;
		int piece = Mathf.Min((int)scaled, pieces - 1);
		u = scaled - piece;
		return piece * 3;
	}

	public Vector3 Evaluate(float t) {
		float u;
		int i = Piece(t, out u);
		float v = 1 - u;
		return points[i] * (v * v * v) + points[i + 1] * (3 * v * v * u) + points[i + 2] * (3 * v * u * u) + points[i + 3] * (u * u * u);
	}

	public Vector3 Derivative(float t) {
		float u;
		int i = Piece(t, out u);
		float v = 1 - u;
		Vector3 d = (points[i + 1] - points[i]) * (3 * v * v) + (points[i + 2] - points[i + 1]) * (6 * v * u) + (points[i + 3] - points[i + 2]) * (3 * u * u);
		return d * pieces;
	}

	/// <summary>
	/// The nearest of steps + 1 evenly timed points, then narrowed down between its neighbours.
	/// </summary>
	public Point ClosestPointOnCurve(Vector3 position, int steps) {
		float best = 0;
		for (int i = 1; i <= steps; i++) {
			float t = (float)i / steps;
			if ((Evaluate(t) - position).sqrMagnitude < (Evaluate(best) - position).sqrMagnitude) {
				best = t;
			}
		}
		float low = Mathf.Max(0, best - 1f / steps), high = Mathf.Min(1, best + 1f / steps);
		for (int i = 0; i < 20; i++) {
			float a = low + (high - low) / 3, b = high - (high - low) / 3;
			if ((Evaluate(a) - position).sqrMagnitude < (Evaluate(b) - position).sqrMagnitude) {
				high = b;
			}
			else {
				low = a;
			}
		}
		float time = (low + high) / 2;
		return new Point { curveTime = time, curvePosition = Evaluate(time) };
	}

	/// <summary>
	/// The time at which the given share of the length is covered, measured over steps pieces.
	/// </summary>
	public float Reparameterize(float progress, int steps) {
		var covered = new float[steps + 1];
		for (int i = 1; i <= steps; i++) {
			covered[i] = covered[i - 1] + Vector3.Distance(Evaluate((float)(i - 1) / steps), Evaluate((float)i / steps));
		}
		float target = Mathf.Clamp01(progress) * covered[steps];
		for (int i = 1; i <= steps; i++) {
			if (covered[i] >= target) {
				float span = covered[i] - covered[i - 1];
				return (i - 1 + (span > 0 ? (target - covered[i - 1]) / span : 0)) / steps;
			}
		}
		return 1;
	}

	public void DrawGizmos(int steps, Color? color) {
		Color previous = Gizmos.color;
		Gizmos.color = color ?? previous;
		for (int i = 0; i < steps; i++) {
			Gizmos.DrawLine(Evaluate((float)i / steps), Evaluate((float)(i + 1) / steps));
		}
		Gizmos.color = previous;
	}
}
