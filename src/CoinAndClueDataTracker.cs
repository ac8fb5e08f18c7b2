/*
 * Builds a per-run summary of coin and clue pickups for the current level. On RunnerBeginEvent it
 * stores the level's cumulative picked-up counts as baselines. On RunnerEndEvent it reads the
 * counts again and publishes a CoinPickupData whose this-run figures are the differences. The
 * begin event must come before the end event; otherwise the baselines are still zero or left over
 * from the previous run.
 */
using System;

public struct CoinPickupData
{
	public string levelID;
	public int playedCount;
	public int totalCoins;
	public int coinPickupsThisRun;
	public int coinPickedUpTotal;
	public int totalClues;
	public int cluePickupsThisRun;
	public int cluePickedUpTotal;
	/// <summary>
	/// The pickupsThisRun parameter fills coinPickupsThisRun, and pickedUpTotal fills
	/// coinPickedUpTotal.
	/// </summary>
	public CoinPickupData( string levelID, int playedCount, int totalCoins, int pickupsThisRun, int pickedUpTotal, int totalClues, int cluePickupsThisRun, int cluePickedUpTotal ) {
		this.levelID = levelID;
		this.playedCount = playedCount;
		this.totalCoins = totalCoins;
		this.coinPickupsThisRun = pickupsThisRun;
		this.coinPickedUpTotal = pickedUpTotal;
		this.totalClues = totalClues;
		this.cluePickupsThisRun = cluePickupsThisRun;
		this.cluePickedUpTotal = cluePickedUpTotal;
	}
};

public class CoinAndClueDataTracker : Tracker<CoinPickupData>, IDisposable
{
	private int startCoins;
	private int startClues;

	public CoinAndClueDataTracker() {
		GlobalEvents.Subscribe<RunnerBeginEvent>( OnRunnerStart );
		GlobalEvents.Subscribe<RunnerEndEvent>( OnEnd );
	}

	public void Dispose() {
		GlobalEvents.Unsubscribe<RunnerBeginEvent>( OnRunnerStart );
		GlobalEvents.Unsubscribe<RunnerEndEvent>( OnEnd );
	}

	void OnRunnerStart(RunnerBeginEvent evt) {
		startCoins = LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupCoin>();
		startClues = LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupClue>();
	}

	void OnEnd( RunnerEndEvent evt ) {
		int coinsPickedUp = LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupCoin>();
		int clues = LevelSelection.currentLevelData.GetNumberOfObjectsPickedup<PickupClue>();
		// Example: 12 coins picked up before the run and 20 after give coinPickupsThisRun 8 and
		// coinPickedUpTotal 20; clues are derived the same way.
		Value = new CoinPickupData( LevelSelection.currentLevelData.level.identifier, 
								   LevelSelection.currentLevelData.numberOfTries,
								   LevelSelection.currentLevelData.level.GetNumberOfObstaclesOfType( WalletHelper.CurrencyTypes.Coin ),
								   coinsPickedUp - startCoins, 
								   coinsPickedUp,
								   LevelSelection.currentLevelData.level.GetNumberOfObstaclesOfType( WalletHelper.CurrencyTypes.Clue ), 
								   clues - startClues,
								   clues);
	}
}
