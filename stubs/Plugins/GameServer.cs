// Stand-in for the game's server: listens on 127.0.0.1 only and answers the calls the game makes, from the clock and a plain JSON file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer {
	private readonly HttpListener listener = new HttpListener();
	private readonly string configPath;
	private Thread thread;

	/// The address the game calls, e.g. http://127.0.0.1:5000/.
	public string Url { get; private set; }

	/// Serves the config file at game_config; Start takes a free port.
	public GameServer(string configPath) {
		this.configPath = configPath;
	}

	public void Start() {
		Url = "http://127.0.0.1:" + FreePort() + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
		thread.Start();
	}

	public void Stop() {
		listener.Close();
		thread.Join();
	}

	private static int FreePort() {
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int free = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return free;
	}

	private void Serve() {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException) {
				return;
			}
			Answer(context);
		}
	}

	/// status.php: the Unix time; game_config: the file; user/load, user/connections and the leaderboards:
	/// refused, as no player is signed in to the social network the server would check them against.
	private void Answer(HttpListenerContext context) {
		int status = 200;
		string text;
		switch (context.Request.Url.AbsolutePath.TrimStart('/')) {
		case "status.php":
			text = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			break;
		case "game_config":
			text = File.ReadAllText(configPath);
			break;
		case "user/load":
		case "user/connections":
		case "leaderboard/global":
		case "leaderboard/friends":
			status = 401;
			text = "{\"error\":\"not signed in\"}";
			break;
		default:
			status = 404;
			text = "{\"error\":\"no such call\"}";
			break;
		}
		byte[] body = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = text.StartsWith("{") ? "application/json" : "text/plain";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
