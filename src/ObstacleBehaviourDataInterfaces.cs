/// <summary>
/// The parts of an obstacle's data that its behaviours ask for; ObstacleBehaviourData holds them
/// all.
/// </summary>
public interface ITimedBehaviourData {
	/// <summary>
	/// All members are get-only, so a behaviour that holds one of these interfaces can read
	/// obstacle data but cannot change it through that interface.
	/// </summary>
	float playerTimeDistance { get; }
	float playerTimeDistanceWithoutSprint { get; }
	bool timeDistanceAvailable { get; }
}

public interface ITimedAnimationData {
	float animationStartTime { get; }
}

/// <summary>
/// Each interface covers one concern, so a behaviour can ask for only the part it reads, and one
/// data class may implement several of them.
/// </summary>
public interface INoSprintTimeData {
	bool useNoSprintTiming { get; }
}

public interface ITriggerStateData {
	TriggerState triggerState { get; }
	bool triggerAllowReset { get; }
}

public interface ITriggerTimeData {
	float triggerTime { get; }
}

public interface ITutorialMessageData {
	string tutorialMessage { get; }
	int tutorialArrow { get; }
}

public interface ISlipperySlopeData {
	SlipperySlopeType slipperySlopeType { get; }
}

public interface ITimedCameraShakeData {
	float cameraShakeStartTime { get; }
}

/// <summary>
/// These four names are PascalCase, unlike the rest, and an implementing class must use them
/// exactly as written.
/// </summary>
public interface IGrieverChaseData {
	float GrieverAttackInterval { get; }
	int GrieverStrikesPerAttack { get; }
	float GrieverStrikeInterval { get; }
	float GrieverAttackIndicatorTime { get; }
}
