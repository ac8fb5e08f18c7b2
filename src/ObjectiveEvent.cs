/*
 * Events that carry a LevelObjective; the subclasses add no data, so subscribers tell them apart
 * by type alone. LevelObjective raises the started and completed ones through GlobalEvents.
 */
using UnityEngine;

public class ObjectiveStartedEvent: ObjectiveEvent {
	public ObjectiveStartedEvent( LevelObjective obj ) : base(obj) {}
}

public class ObjectiveCompletedEvent: ObjectiveEvent {
	public ObjectiveCompletedEvent( LevelObjective obj ) : base(obj) {}
}

public class ReadyForObjectivePopupEvent: ObjectiveEvent {
	public ReadyForObjectivePopupEvent( LevelObjective obj ) : base(obj) {}
}

public class ObjectiveEvent {
	public readonly LevelObjective Objective;

	public ObjectiveEvent( LevelObjective obj ) {
		Objective = obj;
	}
}
