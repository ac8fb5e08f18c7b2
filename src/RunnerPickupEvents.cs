/// <summary>
/// Sent when the runner picks anything up, with the kind of pickup.
/// </summary>
public class RunnerPickupEvent {
	public Pickup.Type PickupType { get; private set; }

	public RunnerPickupEvent(Pickup.Type type) {
		PickupType = type;
	}
}

/// <summary>
/// Sent, besides RunnerPickupEvent, when the runner picks up a coin.
/// </summary>
public class RunnerCoinEvent {
	public RunnerCoinEvent(Pickup.Type type) {
	}
}

public class RunnerGemEvent {
}

public class RunnerClueEvent {
}

public class RunnerBoostEvent {
}
