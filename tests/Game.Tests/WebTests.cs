using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Ext.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class WebTests : IDisposable
	{
		/// The GAME_API_URL setting as it was before the test, put back after it.
		readonly string apiUrl = Environment.GetEnvironmentVariable("GAME_API_URL");

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("GAME_API_URL", apiUrl);
		}

		static int DeviceNow { get { return (int)DateTimeExtensions.DateTimeToUnixTimeStamp(DateTime.UtcNow); } }

		/// Runs the start-up ping as the loading scene does, on an object of its own.
		static void Ping()
		{
			var ping = new GameObject("PingServer").AddComponent<PingServer>();
			ping.Initialize();
			Assert.True(Engine.RunUntil(() => ping.Finished, 6));
		}

		[Fact]
		public void WithTheServerThePingTakesItsTimeAndCallsGetItsAnswers()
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

				Web.ResponseCode? configCode = null, connectionsCode = null;
				Hashtable config = null;
				Web.Invoke<Hashtable>("game_config", string.Empty, (c, data) => { configCode = c; config = data; }, Web.RequestMethod.GET);
				Web.Invoke("user/connections", "{}", c => connectionsCode = c, Web.RequestMethod.POST);
				Engine.RunUntil(() => configCode != null && connectionsCode != null, 1);
				Assert.Equal(Web.ResponseCode.OK, configCode);
				Assert.Equal(300f, ((Hashtable)config["Core.values"])["adCooldown"]);
				// No player is signed in, so the server refuses; the code is the server's own.
				Assert.Equal((Web.ResponseCode)401, connectionsCode);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void OfflineThePingFallsBackToTheDeviceClockAndCallsReportNoConnection()
		{
			Game.Fresh();
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Environment.SetEnvironmentVariable("GAME_API_URL", "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/");
			probe.Stop();

			Ping();
			Assert.False(PingServer.hasConnection);
			Assert.InRange(PingServer.now, DeviceNow - 1, DeviceNow);

			Web.ResponseCode? code = null;
			Hashtable config = new Hashtable();
			Web.Invoke<Hashtable>("game_config", string.Empty, (c, data) => { code = c; config = data; }, Web.RequestMethod.GET);
			Engine.RunUntil(() => code != null, 1);
			Assert.Equal(Web.ResponseCode.NO_CONNECTION, code);
			Assert.Null(config);
		}
	}
}
