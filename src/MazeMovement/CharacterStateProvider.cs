/*
 * Abstract base for components that report a character's state. Assigning state from a subclass
 * raises onStateChanged with the new value, and gameOver becomes true once either won or lost is
 * set. Subclasses supply lane-switch checks, a collision callback and stumble and sting signals.
 */
using UnityEngine;
using System;

namespace MazeMovement
{
	public abstract class CharacterStateProvider : MonoBehaviour
	{
		
		/// <summary>
		/// Starts with an empty handler, so the state setter can raise it without a null check.
		/// </summary>
		public event Action<CharacterState> onStateChanged = a => {};
		private CharacterState _state;
		public CharacterState state {
			get {
				return _state;
			}
			protected set {
				_state = value;
				onStateChanged(value);
			}
		}

		public bool won { get; protected set; }
		public bool lost { get; protected set; }
		public bool intro { get; set; }

		public abstract bool CanSwitchLane(HorizontalInput.Direction directionInput);

		public abstract Action<CollisionFlags> onCollision {
			get;
			set;
		}

		public abstract void SignalStumble();
		public abstract void SignalBatStumble();
		public abstract void SignalSting();

		
		public bool gameOver { get { return won || lost; } }
	}
}
