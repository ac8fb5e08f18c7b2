using System;
using System.Collections;
using System.Collections.Generic;
using MazeRunner;
using UnityEngine;

namespace Player
{
	public static partial class Scenes
	{
		/// The start-up: the level initialization with its initializers in order (server ping, remote settings,
		/// catalogues, save, store, level selection), the screens that wait for it, show the loading hints while
		/// the next scene preloads and open it, and the scene loader that picks that scene.
		static void GladeLoading()
		{
			new GameObject("Quality").AddComponent<Quality>();
			new GameObject("SetResolution").AddComponent<SetResolution>();

			var ui = new GameObject("UI Root");
			ui.AddComponent<UICamera>();
			ui.AddComponent<UICanvas>();
			ui.AddComponent<UIPanel>();

			// Shown by UpdateSets when the server's version is newer than this build's.
			var storeRedirect = Child(ui, "StoreRedirect");
			Child(storeRedirect, "StoreRedirectLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "store_redirect" });
			var update = Child(storeRedirect, "UpdateButton");
			update.AddComponent<UIButton>();
			Child(update, "UpdateLabel").AddComponent<UILabel>().Set("serializedText", new SerializedString { key = "store_redirect_button" });
			storeRedirect.SetActive(false);

			var tutorial = Resources.Load<Level>("Levels/tutorial");
			var init = new GameObject("LevelInitialization") { tag = "LevelInitialization" };
			// The catalogues that UpdateSets fills live on into the hub and the run; each start-up brings new ones.
			UnityEngine.Object.DestroyImmediate(GameObject.FindGameObjectWithTag("Catalogues"));
			var catalogues = Catalogues();
			UnityEngine.Object.DontDestroyOnLoad(catalogues);
			var levelSelection = Child(init, "LevelSelection").AddComponent<LevelSelection>();
			levelSelection.editorPlayLevel = tutorial;
			var updateSets = Child(init, "UpdateSets").AddComponent<UpdateSets>().Set("catalogues", catalogues).Set("storeRedirect", storeRedirect);
			var syncSaveGame = Child(init, "SyncSaveGame").AddComponent<SyncSaveGame>();
			init.AddComponent<LevelInitialization>().Set("initializers", new List<Initializer>
			{
				Child(init, "PingServer").AddComponent<PingServer>(),
				updateSets,
				catalogues,
				syncSaveGame,
				Child(init, "WaitForInitIAP").AddComponent<WaitForInitIAP>(),
				levelSelection,
			});

			new GameObject("SceneLoader") { tag = "SceneLoader" }.AddComponent<SceneLoader>().Set("tutorial", tutorial);

			var toGlade = Child(ui, "ToGlade").AddComponent<IS_ToGlade>();
			var loading = Child(ui, "LoadingScreen").AddComponent<IS_LoadingScreen>();
			var spinner = Child(loading.gameObject, "Spinner").AddComponent<UISprite>();
			var hints = Child(loading.gameObject, "Hints");
			var hintLabel = Child(hints, "HintLabel").AddComponent<UILabel>();
			loading.Set("spinnerWidget", spinner).Set("hints", Hints(hints.AddComponent<LoadingScreenHints>()
				.Set("hintLabel", hintLabel).Set("fadePlayer", hints.AddComponent<UIAnimationPlayer>())));
			ScreenTo(loading, false, "Next", toGlade);
			ScreenTo(Child(ui, "WaitForInitialize").AddComponent<WaitForInitialize>(), true, "Next", loading);

			Coroutines.Run(Report(updateSets, syncSaveGame, tutorial));
		}

		/// A loading screen's hints, the same on each: the first run's, the login's, the goodie bag's, the
		/// generic ones and those for after the release.
		static LoadingScreenHints Hints(LoadingScreenHints hints)
		{
			return hints.Set("hint_firstRun", Hint("hint_first_run")).Set("hint_login", Hint("hint_login")).Set("hint_goodiebag", Hint("hint_goodie_bag"))
				.Set("hints_generic", new List<SerializedString> { Hint("hint_jump"), Hint("hint_slide"), Hint("hint_goodie_bag") })
				.Set("hints_postrelease", new List<SerializedString> { Hint("hint_leaderboards") });
		}

		static SerializedString Hint(string key)
		{
			return new SerializedString { key = key };
		}

		static void ScreenTo(InterfaceScreen screen, bool activeOnStart, string eventName, InterfaceScreen target)
		{
			screen.Set("activeOnStart", activeOnStart).Set("transitions", new List<InterfaceScreen.Transition> { new InterfaceScreen.Transition { eventName = eventName, target = target } });
		}

		/// Prints a setting that the server's config changes from the game's default once UpdateSets has applied
		/// it, then what the save that SyncSaveGame got holds.
		static IEnumerator Report(UpdateSets updateSets, SyncSaveGame syncSaveGame, Level tutorial)
		{
			while (!updateSets.Finished) yield return null;
			Console.WriteLine("  [{0:0.00}s] settings applied ({1}): ad cooldown {2} s (the game's default is {3} s)", Time.time,
				PingServer.hasConnection ? "connected to the server" : "offline", (float)GameCore.AD_COOLDOWN, new GameCore.SerializedCore().adCooldown);
			while (!syncSaveGame.Finished) yield return null;
			Console.WriteLine("  [{0:0.00}s] save: {1}, tutorial won {2} times, {3} gems, {4} coins", Time.time,
				SaveImplementation.sequence == 0 ? "none yet, a fresh profile" : "loaded (saved " + SaveImplementation.sequence + " times so far)",
				SaveState.LoadLevelData(SaveState.GetCurrentUserID(), tutorial).numberOfWins, WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Gem),
				WalletHelper.GetCurrency(WalletHelper.CurrencyTypes.Coin));
		}
	}
}
