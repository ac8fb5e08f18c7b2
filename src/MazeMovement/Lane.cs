/*
 * A lane is an integer index scaled by a lane width, so offset is id times laneSize; with width 2,
 * lane -1 sits at -2. The Move methods clamp the new index to a LaneRange. CalculateNewLane picks
 * the lane of the current segment nearest to a world position.
 */
using UnityEngine;

namespace MazeMovement
{

	/// <summary>
	/// Value type representing a currently used lane specification.
	/// It is a struct because it is really just a value.
	/// </summary>
	public struct Lane
	{
		public readonly int id;
		private float _laneSize;
		
		public Lane(int id, float laneSize) {
			this.id = id;
			this._laneSize = laneSize;
		}

		public float offset {
			get {
				return _laneSize * id;
			}			
		}

		public float laneSize {
			get {
				return _laneSize;
			}
		}

		public Lane MoveCenter(LaneRange range) {
			// Integer division truncates toward zero, so range -1..2 gives center 0.
			return new Lane((range.max + range.min) / 2, _laneSize);
		}

		public Lane MoveRight(LaneRange range, int amount = 1) {
			return new Lane(Mathf.Min(id + amount, range.max), _laneSize);
		}

		public Lane MoveLeft(LaneRange range, int amount = 1) {
			return new Lane(Mathf.Max(id - amount, range.min), _laneSize);
		}

		public override string ToString ()
		{
			return "LaneID: " + id;
		}

		public static Lane CalculateNewLane(Vector3 position, MazeView view) {
			float unused;
			return CalculateNewLane (position, view, out unused);
		}

		public static Lane CalculateNewLane(Vector3 position, MazeView view, out float distance) {

			float laneSize = MazeRunner.GameCore.LANE_SIZE;
			// If the range is empty (min greater than max), no lane is tested and the result is
			// lane 0 with infinite distance.
			distance = float.PositiveInfinity;
			int bestid = 0;
			// Each candidate lane is placed by offsetting the view's reference position along its
			// right vector. Only a strictly smaller distance replaces the best, so ties keep the
			// lower index.
			for(int i = view.currentSegment.laneRange.min; i <= view.currentSegment.laneRange.max; i++) {
				Vector3 fixedPosition = view.data.position + view.data.right * i * laneSize;
				float dist = (fixedPosition - position).magnitude;
				if(dist < distance) {
					distance = dist;
					bestid = i;
				}
			}
			return new Lane(bestid, laneSize);
		}
	}
}
