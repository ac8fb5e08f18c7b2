using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One screen of a scene's interface. The screens form a machine: SendEvent follows the active
/// screen's transition of that name, deactivating it and activating the target. The scene marks the
/// screen that is active when it starts.
/// </summary>
public class InterfaceScreen : MonoBehaviour {

	[Serializable]
	public class Transition {
		public string eventName;
		public InterfaceScreen target;
	}

	[SerializeField]
	private List<Transition> transitions = new List<Transition>();

	[SerializeField]
	private bool activeOnStart;

	private bool initialized;

	public event Action<InterfaceScreen> onScreenActivated;
	public event Action<InterfaceScreen> onScreenDeactivated;

	public bool IsActive { get; private set; }

	protected void Start() {
		if (activeOnStart && !IsActive) {
			Enter();
		}
	}

	/// <summary>
	/// Runs once, before the screen is first activated.
	/// </summary>
	protected virtual void Initialize() {
	}

	protected virtual void Activate() {
		if (onScreenActivated != null) {
			onScreenActivated(this);
		}
	}

	protected virtual void Deactivate() {
		if (onScreenDeactivated != null) {
			onScreenDeactivated(this);
		}
	}

	private void Enter() {
		if (!initialized) {
			initialized = true;
			Initialize();
		}
		IsActive = true;
		Activate();
	}

	protected void SendEvent(string eventName) {
		if (!IsActive) {
			return;
		}
		Transition transition = transitions.Find(t => t.eventName == eventName);
		if (transition == null) {
			Debug.LogWarning(name + " has no transition for " + eventName);
			return;
		}
		IsActive = false;
		Deactivate();
		transition.target.Enter();
	}
}
