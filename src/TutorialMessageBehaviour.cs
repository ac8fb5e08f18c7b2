/*
 * Shows a tutorial message while a Player-layer collider is inside this box trigger, raising
 * TutorialMessageEvent on enter and StopTutorialMessageEvent on exit. Message and arrow come from
 * ITutorialMessageData in Start, which needs SetData to have run first; the inspector values are
 * only passed as the registered default.
 */
using UnityEngine;
using MazeRunner;

public class TutorialMessageBehaviour : ObstacleBehaviour {

	private BoxCollider _collider;

	[SerializeField]
	private string message;
	[SerializeField]
	private int direction;

	private TutorialMessageEvent msg;

	private Collider col;

	private BoxCollider collider {
		get {
			if (_collider == null) {
				_collider = GetComponent<BoxCollider>();
			}
			return _collider;
		}
	}

	protected override void RegisterDataDependencies() {
		RegisterDependency<ITutorialMessageData>(new object[] {message, direction});
	}

	void Start() {
		Begin ();
	}

	protected virtual void Begin() {
		message = GetDependencyData<ITutorialMessageData>().tutorialMessage;
		direction = GetDependencyData<ITutorialMessageData>().tutorialArrow;
	}

	void OnTriggerEnter(Collider c) {
		if (c.gameObject.layer == LayerMask.NameToLayer("Player")) {
			msg = new TutorialMessageEvent(message, direction);
			col = c;
			GlobalEvents.Invoke(msg);
		}
	}

	void OnTriggerExit(Collider c) {
		// Only the collider that started the message can stop it, so a different Player-layer
		// collider leaving does not end it early.
		if (msg != null && col == c && c.gameObject.layer == LayerMask.NameToLayer("Player")) {
			GlobalEvents.Invoke(new StopTutorialMessageEvent(msg));
			col = null;
			msg = null;	
		}
	}

	protected override void OnReset() {}

	void OnDrawGizmos() {
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		Gizmos.DrawCube(collider.center, collider.size);
		Gizmos.matrix = Matrix4x4.identity;
	}
}
