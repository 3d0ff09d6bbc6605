// Stand-in for the Unity engine's WWW: a real HTTP GET (System.Net.Http, so http_proxy applies) running in the background.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _done;
		string _text, _error;

		public WWW(string url)
		{
			Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage r = await client.GetAsync(url, _cancel.Token))
					{
						_text = await r.Content.ReadAsStringAsync();
						if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { _error = e.Message; }
				_done = true;
			});
		}

		public bool isDone { get { return _done; } }
		public string text { get { return _done ? _text ?? "" : ""; } }
		// Null while running and after a success.
		public string error { get { return _done ? _error : null; } }
		public void Dispose() { _cancel.Cancel(); }
	}
}
