using System;
using System.Collections.Generic;

/// <summary>
/// Typed events among the parts of one object, as GlobalEvents does for the whole game: an event
/// reaches the handlers of its own type.
/// </summary>
public class EventDispatcher {

	private readonly Dictionary<Type, Delegate> handlers = new Dictionary<Type, Delegate>();

	public void Subscribe<T>(Action<T> handler) {
		Delegate current;
		handlers.TryGetValue(typeof(T), out current);
		handlers[typeof(T)] = Delegate.Combine(current, handler);
	}

	public void Unsubscribe<T>(Action<T> handler) {
		Delegate current;
		if (handlers.TryGetValue(typeof(T), out current)) {
			handlers[typeof(T)] = Delegate.Remove(current, handler);
		}
	}

	public void Invoke<T>(T evt) {
		Delegate current;
		if (handlers.TryGetValue(typeof(T), out current) && current != null) {
			((Action<T>)current)(evt);
		}
	}
}
