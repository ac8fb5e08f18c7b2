/*
 * Runs the start-up scene, GladeLoading, against a local GameServer that serves a config file,
 * against a port with no server, or against a server sending bad text. It then checks which scene
 * opens, that the server's time and settings were applied, and that the cached settings are used
 * when a download fails. Each test points the game at its server through the GAME_API_URL
 * variable, which is put back after the test. Restart keeps the save between runs, so a later step
 * builds on what an earlier one stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using MazeRunner;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LoadingTests : IDisposable
	{
		/// The GAME_API_URL setting as it was before the test, put back after it.
		readonly string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_API_URL", apiUrl);
		}

		/// <summary>
		/// The bundled config is read once, and tests change it with string Replace; if the exact
		/// text, spacing included, is not found, Replace changes nothing and the server sends the
		/// bundled values.
		/// </summary>
		static readonly string config = File.ReadAllText(Path.Combine(Engine.resourcesFolder, "game_config.json"));

		/// Runs the action with the server stand-in serving the config text.
		static void WithServer(string configText, Action run)
		{
			string path = Path.GetTempFileName();
			File.WriteAllText(path, configText);
			var server = new GameServer(path);
			server.Start();
			Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
			// The finally block stops the server and deletes the file even when an assertion
			// inside run fails.
			try { run(); }
			finally { server.Stop(); File.Delete(path); }
		}

		/// Ends the program and starts it again on the same save at the loading scene, until it opens the next one.
		static string Restart()
		{
			Engine.Shutdown();
			Game.Restart();
			Engine.Start("GladeLoading");
			// The result of RunUntil is ignored, so after 20 seconds with no change of scene the
			// name returned is that of the scene still loaded.
			Engine.RunUntil(() => Application.loadedLevel != 2, 20);
			return Application.loadedLevelName;
		}

		[Fact]
		public void StartUpTakesTheServersTimeAppliesItsSettingsAndOpensTheTutorialRunUntilTheTutorialIsWon()
		{
			// The server's price for the first upgrade, where the bundled one is 500.
			WithServer(config.Replace("\"coin\": 500", "\"coin\": 3"), () =>
			{
				int before = (int)Ext.Utils.DateTimeExtensions.DateTimeToUnixTimeStamp(DateTime.UtcNow);
				Assert.Equal("Runner", Game.RunScene("GladeLoading", 20));
				Assert.True(PingServer.hasConnection);
				// The server's time must fall within the 20 seconds the start-up may take.
				Assert.InRange(PingServer.now, before, before + 20);
				// 300 comes from the served config; offline, the game's default is 600, as the
				// next test shows.
				Assert.Equal(300f, (float)GameCore.AD_COOLDOWN);
				Assert.Equal(3f, ((MazeRunnerCharacterAsset)CharacterAssetAPI.GetCharacters()[1]).Stats.SpeedDisplay);
				Level tutorial = Resources.Load<Level>("Levels/tutorial");

				// Marking the tutorial as won and saving it makes the next start open the Glade
				// instead of the tutorial run.
				SaveState.LoadLevelData(SaveState.GetCurrentUserID(), tutorial).numberOfWins = 1;
				SaveState.SaveLevelData(SaveState.GetCurrentUserID(), tutorial);
				SaveImplementation.Save();
				Assert.Equal("Glade", Restart());
				Assert.Equal(3f, UnityEngine.Object.FindObjectOfType<Popups.PopupManager>().Catalogues.GetCatalogue("upgrades").Get("speedup_1").Cost.Currency["coin"]);
			});

			// An upgrade that raises no level stops no start.
			var table = (Hashtable)JSON.JsonDecode(config);
			var benefit = new Hashtable { { "achievements", new Hashtable { { "headstart", 1f } } } };
			((ArrayList)((Hashtable)table["upgrades"])["data"]).Add(new Hashtable { { "name", "headstart" }, { "benefit", benefit } });
			// The save from the first block still has the tutorial won, so the Glade is expected
			// here too.
			WithServer(JSON.JsonEncode(table), () => Assert.Equal("Glade", Restart()));
		}

		[Fact]
		public void OfflineTheStartRunsOnTheGamesDefaultsAndAFailedDownloadTakesTheCachedSettings()
		{
			Game.Fresh();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			// The port is chosen free by the system and then released, so the URL points at a port
			// where nothing should be listening.
			Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port);
			probe.Stop();
			Assert.Equal("Runner", Restart());
			Assert.Equal(600f, (float)GameCore.AD_COOLDOWN);

			// A successful download caches the settings; the bad text that follows falls back to
			// them, giving 300 rather than the default 600.
			WithServer(config, () => Restart());
			WithServer("not a config", () => Assert.Equal("Runner", Restart()));
			Assert.Equal(300f, (float)GameCore.AD_COOLDOWN);
		}

		[Fact]
		public void TheRunsLoadingScreenShowsTheHintsOfTheStartButNoneForAfterTheRelease()
		{
			Game.Fresh();
			Game.TutorialWon();
			LevelSelection.SelectLevel(AreaLibrary.GetAreas()[0].FirstLevel);
			Engine.Start("GladeLoading");
			Engine.RunUntil(() => Application.loadedLevelName == "Glade", 20);
			var shown = new HashSet<string>();
			for (int i = 0; i < 3; i++)
			{
				Engine.Start("RunnerLoading");
				Engine.RunUntil(() =>
				{
					var hint = GameObject.Find("HintLabel");
					// Only hints actually visible, with alpha above zero, are counted, over three
					// loading screens.
					if (hint != null && hint.GetComponent<UILabel>().alpha > 0) shown.Add(hint.GetComponent<UILabel>().text);
					return Application.loadedLevelName == "Runner";
				}, 20);
			}
			// The set must match exactly, so any other hint shown fails the test.
			Assert.Equal(new HashSet<string> { "Swipe up to jump over low walls.", "Swipe down to slide under beams.", "The bag of goodies holds coins and gems." }, shown);
		}

		[Fact]
		public void ANewerVersionOnTheServerShowsTheStoreRedirectWhoseButtonOpensTheStoreAndQuits()
		{
			// android_version is added right after adCooldown, which again relies on the exact
			// text of the bundled config.
			WithServer(config.Replace("\"adCooldown\": 300", "\"adCooldown\": 300, \"android_version\": 2"), () =>
			{
				Game.Fresh();
				Engine.Start("GladeLoading");
				Assert.True(Engine.RunUntil(() => GameObject.Find("StoreRedirect") != null, 5));
				// The button's OnClick is called directly rather than through a typed tap.
				GameObject.Find("UpdateButton").SendMessage("OnClick");
				Assert.True(Engine.quit);
			});
		}
	}
}
