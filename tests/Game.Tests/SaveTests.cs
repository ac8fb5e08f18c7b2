/*
 * Round-trips player and level data through the save and checks that a tampered save is dropped.
 * Data is loaded, changed and saved per user, SaveImplementation.Save writes it out, and
 * Game.Restart makes later loads read it back from storage. The second test changes a stored value
 * but keeps the signature, so the restart must fall back to a fresh profile.
 */
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests
	{
		static readonly string user = SaveState.GetCurrentUserID();

		[Fact]
		public void PlayerAndLevelDataGoIntoOneSignedTableThatTheNextRunReadsBack()
		{
			Game.Fresh();
			var level = AreaLibrary.GetAreas()[0].FirstLevel;
			var player = SaveState.LoadPlayerData(user);
			player.SetPersonalBestForLevel(level, 42.5f);
			player.TotalCoinGot = 7;
			var levelData = SaveState.LoadLevelData(user, level);
			levelData.numberOfTries = 2;
			// The clue at index -1, 1 counts as one clue picked up.
			levelData.Pickup<PickupClue>(-1, 1);
			SaveState.SaveLevelData(user, level);
			SaveState.SavePlayerData(user);
			SaveImplementation.Save();
			// Saving writes the current save version and a 1 under these two keys.
			Assert.Equal(SaveImplementation.SAVE_VERSION, PlayerPrefs.GetInt("|"));
			Assert.Equal(1, PlayerPrefs.GetInt("="));

			Game.Restart();
			level = AreaLibrary.GetAreas()[0].FirstLevel;
			player = SaveState.LoadPlayerData(user);
			Assert.Equal(42.5f, player.GetPersonalBestForLevel(level));
			Assert.Equal(7, player.TotalCoinGot);
			levelData = SaveState.LoadLevelData(user, level);
			Assert.Equal(2, levelData.numberOfTries);
			Assert.Equal(1, levelData.GetNumberOfObjectsPickedup<PickupClue>());

			// New level data, not yet saved, has no objectives and no clues.
			levelData = LevelData.Create(level);
			Assert.Equal(0, levelData.GetTotalNumberOfCluesAwarded());
			Assert.Null(levelData.GetUnfinishedObjective());
		}

		[Fact]
		public void ASaveWhoseSignatureDoesNotMatchIsDroppedForAFreshProfile()
		{
			Game.Fresh();
			SaveState.LoadPlayerData(user).TotalCoinGot = 7;
			SaveState.SavePlayerData(user);
			SaveImplementation.Save();
			// Turns the stored 7 into 7000 in the saved text and leaves the signature as it was.
			PlayerPrefs.SetString("^", PlayerPrefs.GetString("^").Replace("\"-\":7", "\"-\":7000"));
			PlayerPrefs.Save();

			Game.Restart();
			// The fresh profile that replaces the save has no coins and 20 gems.
			Assert.Equal(0, SaveState.LoadPlayerData(user).TotalCoinGot);
			Assert.Equal(20f, WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem));
		}
	}
}
