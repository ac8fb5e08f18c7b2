/// <summary>
/// Books the clues the runner picks up: each clue of a level counts once, in its level data, and is
/// then awarded.
/// </summary>
public class ClueBookKeeper {

	public static readonly ClueBookKeeper Instance = new ClueBookKeeper();

	public void SubscribeClue(LevelData levelData, int segmentID, int clueID) {
		if (levelData.Pickup<PickupClue>(segmentID, clueID)) {
			GlobalEvents.Invoke(new ClueAwardedEvent(Pickup.Type.Clue));
		}
	}
}
