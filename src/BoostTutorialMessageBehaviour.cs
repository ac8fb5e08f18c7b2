/*
 * Shows a tutorial message only when the runner sprints while inside this box trigger. Trigger
 * enter and exit track whether a Player-layer collider is inside, a global RunnerSprintEvent then
 * raises a TutorialMessageEvent, and leaving the box stops the message that was raised. Start
 * reads text and arrow from ITutorialMessageData, so SetData must have run before it.
 */
using System;
using UnityEngine;

public class BoostTutorialMessageBehaviour : ObstacleBehaviour {

	private BoxCollider _collider;

	private string message;
	private int direction;
	
	
	private bool playerInside;
	private TutorialMessageEvent msg;

	private BoxCollider collider {
		get {
			if (_collider == null) {
				_collider = GetComponent<BoxCollider>();
			}
		return _collider;
		}
	}
	
	protected override void RegisterDataDependencies() {
		RegisterDependency<ITutorialMessageData>();
	}

	void Start() {
		Begin ();
	}
	
	protected virtual void Begin() {
		message = GetDependencyData<ITutorialMessageData>().tutorialMessage;
		direction = GetDependencyData<ITutorialMessageData>().tutorialArrow;
	}
	
	void OnEnable() {
		GlobalEvents.Subscribe<RunnerSprintEvent>(OnSprint, false);
	}
	
	void OnDisable() {
		GlobalEvents.Unsubscribe<RunnerSprintEvent>(OnSprint);
	}
	
	void OnTriggerEnter(Collider c) {
		if (c.gameObject.layer == LayerMask.NameToLayer("Player")) {
			playerInside = true;
		}
	}
	
	void OnTriggerExit(Collider c) {
		if (c.gameObject.layer == LayerMask.NameToLayer("Player")) {
			playerInside = false;
			if (msg != null) {
				GlobalEvents.Invoke(new StopTutorialMessageEvent(msg));
				// Cleared so a later exit without a new sprint sends no second stop event.
				msg = null;
			}
		}
	}
	
	void OnSprint(RunnerSprintEvent evt) {
		if (playerInside) {
			msg = new TutorialMessageEvent(message, direction);
			GlobalEvents.Invoke(msg);
		}
	}

	protected override void OnReset () {}
	
	void OnDrawGizmos() {
		// The object's matrix makes the cube follow its position, rotation and scale; restoring
		// identity afterwards leaves other gizmos unaffected.
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = new Color(0,1,0,0.5f);
		Gizmos.DrawCube(collider.center, collider.size);
		Gizmos.matrix = Matrix4x4.identity;
	}
}
