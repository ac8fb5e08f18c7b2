/*
 * Base for obstacle components that read level data through interfaces of one shared
 * ObstacleBehaviourData object. A subclass lists the interfaces it needs in
 * RegisterDataDependencies, which GetDependencies runs lazily on its first call; SetData later
 * supplies the data object, after which isInitialized is true and GetDependencyData casts it to
 * the requested interface. Reset forwards to OnReset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ObstacleBehaviour : MonoBehaviour {
	/// <summary>
	/// Data for position, rotation, scale and obstaclebehaviours
	/// </summary>
	protected ObstacleBehaviourData data;

	protected abstract void RegisterDataDependencies();

	protected abstract void OnReset();


	public Boolean isInitialized {
		get {
			return data != null;
		}
	}

	List<Dependency> dependencies;

	void OnDestroy() {
		if (dependencies != null) {
			dependencies.Clear();
			dependencies.TrimExcess();
		}
	}

	public IEnumerable<Dependency> GetDependencies() {
		// The list is created before RegisterDataDependencies runs because RegisterDependency
		// throws while it is null; later calls return the same list without registering again.
		if (dependencies == null) {
			dependencies = new List<Dependency>();
			
			RegisterDataDependencies();
		}
		
		return dependencies;
	}
	
	public struct Dependency {
		public Type type;
		public object defaultValue;
		
		public Dependency(Type type, object defaultValue) {
			this.type = type;
			this.defaultValue = defaultValue;
		}
		
		public bool hasValue {
			get { return defaultValue != null;}
		}
	}
	
	protected void RegisterDependency<T>(object defaultValue = null) where T : class {
		Validate<T>();
		if (dependencies == null) {
			throw new InvalidOperationException("You can only register a dependency during the 'RegisterDataDependencies' methode.");
		}
		
		foreach (var d in dependencies) {
			if (d.type == typeof(T)) {
				throw new ArgumentException("Dependency allready registered", typeof(T).Name);
			}
		}
		
		dependencies.Add(new Dependency(typeof(T), defaultValue));
	}
	
	public void SetData(ObstacleBehaviourData data) {
		this.data = data;
	}
	
	public void Reset() {
		OnReset();
	}
	
	protected T GetDependencyData<T>() where T : class {
		Validate<T>();
		
		if (data == null) {
			throw new InvalidOperationException("Data hasn't been initialized yet, please wait for 'ObstacleBehaviour' to initialize");
		}
		
		return data as T;
	}
	
	private void Validate<T>() {
		// Registration and lookup both pass through this check, so T must be an interface that
		// ObstacleBehaviourData implements; anything else throws.
		if (!typeof(T).IsInterface || !typeof(T).IsAssignableFrom(typeof(ObstacleBehaviourData))) {
			throw new ArgumentException("Generic type needs to be a interface that 'ObstacleBehaviourData' implements");
		}
	}
}
