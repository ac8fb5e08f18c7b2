// Stand-in for the game's server: listens on 127.0.0.1 only and answers the calls the game makes, from the clock, a plain JSON
// file and the players it has seen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer {
	private readonly HttpListener listener = new HttpListener();
	private readonly string configPath;
	private Thread thread;
	/// The players loaded and their friends' ids, by social id, and the players of the sessions, by token.
	private readonly Dictionary<string, Hashtable> players = new Dictionary<string, Hashtable>();
	private readonly Dictionary<string, ArrayList> friends = new Dictionary<string, ArrayList>();
	private readonly Dictionary<string, Hashtable> sessions = new Dictionary<string, Hashtable>();

	/// Each level's best times left, by the player's social id. The game sends none, so only a test's own call records some.
	public readonly Dictionary<string, Dictionary<string, float>> Scores = new Dictionary<string, Dictionary<string, float>>();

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

	/// status.php: the Unix time; game_config: the file; user/load: a session for the player signed in to the social network
	/// (the sign-in stand-in); user/connections: the session player's friends kept; the leaderboards: the level's best times
	/// of all players, or of the session player and their friends, best first. A call without a session is refused.
	private void Answer(HttpListenerContext context) {
		int status = 200;
		string text;
		string sent = new StreamReader(context.Request.InputStream).ReadToEnd();
		var query = HttpUtility.ParseQueryString(context.Request.HttpMethod == "GET" ? context.Request.Url.Query : sent);
		var json = JSON.JsonDecode(sent) as Hashtable;
		Hashtable player;
		sessions.TryGetValue((json != null ? json["token"] as string : query["token"]) ?? string.Empty, out player);
		string path = context.Request.Url.AbsolutePath.TrimStart('/');
		switch (path) {
		case "status.php":
			text = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
			break;
		case "game_config":
			text = File.ReadAllText(configPath);
			break;
		case "user/load" when FB.IsLoggedIn && FB.UserId == query["social_id"]:
			if (!players.TryGetValue(FB.UserId, out player)) {
				players[FB.UserId] = player = new Hashtable { { "id", (players.Count + 1).ToString() } };
				friends[FB.UserId] = new ArrayList();
			}
			foreach (string key in new[] { "social_id", "social_platform", "name", "picture" }) {
				player[key] = query[key];
			}
			string token = Guid.NewGuid().ToString("N");
			sessions[token] = player;
			text = JSON.JsonEncode(new Hashtable { { "player", player }, { "token", token } });
			break;
		case "user/connections" when player != null:
			friends[(string)player["social_id"]] = (ArrayList)json["connections"];
			text = "{}";
			break;
		case "leaderboard/global" when player != null:
		case "leaderboard/friends" when player != null:
			string self = (string)player["social_id"];
			Dictionary<string, float> times;
			var entries = (Scores.TryGetValue(query["level"], out times) ? times : new Dictionary<string, float>())
				.Where(t => players.ContainsKey(t.Key) && (path.EndsWith("global") || t.Key == self || friends[self].Contains(t.Key)))
				.OrderByDescending(t => t.Value).Select((t, i) => new Hashtable { { "rank", i + 1 }, { "score", t.Value }, { "user", players[t.Key] } });
			text = JSON.JsonEncode(new Hashtable { { "entries", entries.ToArray() } });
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
