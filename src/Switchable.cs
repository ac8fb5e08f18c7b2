/*
 * A boolean that raises Changed with the new value only when an assignment alters it, and converts
 * implicitly to bool or to lowercase text such as true.
 */
using System;
using UnityEngine;

public class Switchable {
	bool active;

	public Switchable(bool active) {
		this.active = active;
	}

	/// <summary>
	/// Occurs after value is changed.
	/// </summary>
	public event Action<bool> Changed;
	
	public bool Value {
		get { return active; }
		set { 
			bool changed = active != value;
			active = value;
			
			if (changed && Changed != null) {
				Changed(active);
			}
        }
	}

	public static implicit operator bool(Switchable a){
		return a.Value;
	}
 
	public static implicit operator string(Switchable a){
		return a.Value.ToString().ToLower();
	}
}
