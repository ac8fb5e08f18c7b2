/*
 * Forwards currency reads to WalletHelper.GetCurrency for CurrencyCounter; the level and level
 * data properties load lazily on first access and are then cached.
 */
using MazeRunner;
using UnityEngine;

public class CurrencyCounterProvider : MonoBehaviour {
	private Level _currentLevel;
	private LevelData _levelData;

	private Level currentLevel {
		get { return _currentLevel ?? (_currentLevel = LevelSelection.currentLevel); }
	}

	private LevelData levelData {
		get { return _levelData ?? (_levelData = SaveState.LoadLevelData(SaveState.GetCurrentUserID(), currentLevel)); }
	}

	public float GetCurrency (WalletHelper.CurrencyTypes currencyType) {
		return WalletHelper.GetCurrency (currencyType);
	}
}
