using System;
using System.IO;
using Ext.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WebTests
	{
		static int DeviceNow { get { return (int)DateTimeExtensions.DateTimeToUnixTimeStamp(DateTime.UtcNow); } }

		/// Runs the start-up ping as the loading scene does, on an object of its own.
		static void Ping()
		{
			var ping = new GameObject("PingServer").AddComponent<PingServer>();
			ping.Initialize();
			Assert.True(Engine.RunUntil(() => ping.Finished, 6));
		}

		[Fact]
		public void WithTheServerThePingTakesItsTime()
		{
			Game.Fresh();
			var server = new GameServer(Path.Combine(Engine.resourcesFolder, "game_config.json"));
			server.Start();
			Environment.SetEnvironmentVariable("GAME_API_URL", server.Url);
			try
			{
				int before = DeviceNow;
				Ping();
				Assert.True(PingServer.hasConnection);
				Assert.InRange(PingServer.serverTime, before, DeviceNow);
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
