// Stand-in for the game engine's WWW: a real HTTP request. A frame waits for requests in flight, so on
// loopback an answer arrives within the frame it was asked in, whatever the simulated frame rate.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static readonly List<WWW> inFlight = new List<WWW>();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		readonly Task task;
		byte[] data = new byte[0];

		public string error { get; private set; }

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (var h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			task = Send(request);
			lock (inFlight) inFlight.Add(this);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await client.SendAsync(request, cancel.Token))
				{
					data = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }

		public void LoadImageIntoTexture(Texture2D texture) { }

		public void Dispose() { cancel.Cancel(); }

		/// Waits for the requests in flight, as a frame on a real device would span their round trip.
		internal static void Settle()
		{
			WWW[] pending;
			lock (inFlight) { pending = inFlight.ToArray(); inFlight.Clear(); }
			foreach (var w in pending)
				try { w.task.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
		}
	}
}
