using System;
using UnityEngine;

/// <summary>
/// The runner's own events, for the triggers it runs through. The dispatcher is made on the first
/// frame, handed to the parts of the object by a SetEventDispatcher message, then announced.
/// </summary>
public class LocalEventSystem : MonoBehaviour {

	public event Action<EventDispatcher> EventDispatcherCreated = dispatcher => { };

	public EventDispatcher events { get; private set; }

	protected void Start() {
		events = new EventDispatcher();
		SendMessage("SetEventDispatcher", events, SendMessageOptions.DontRequireReceiver);
		EventDispatcherCreated(events);
	}
}
