// Stand-in for the engine's WWW: real HTTP through .NET's HttpClient. This machine is offline: the standard
// http_proxy variable is honoured only when it points at this machine (127.0.0.0/8, localhost, [::1]);
// without such a setting a request to any host but this machine fails at once.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public partial class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
	}

	public partial class WWW {
		readonly Task<(string text, string error)> task;
		readonly int madeInFrame = Time.frameCount;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			Uri uri = new Uri(url);
			string setting = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
			// A proxy elsewhere (one set for the whole machine) would carry the request off this machine: it is not used.
			if (!Uri.TryCreate(setting != null && setting.Contains("://") ? setting : "http://" + setting, UriKind.Absolute, out Uri proxy) || !proxy.IsLoopback) proxy = null;
			if (!uri.IsLoopback && proxy == null) { task = Task.FromResult<(string, string)>((null, "Cannot resolve destination host")); return; }
			task = Send(uri, form, proxy);
		}
		// The proxy setting is read at each request, as a player started with it would see it.
		static async Task<(string, string)> Send(Uri uri, WWWForm form, Uri proxy) {
			try {
				using var client = new HttpClient(new HttpClientHandler { UseProxy = proxy != null, Proxy = proxy == null ? null : new System.Net.WebProxy(proxy) }) { Timeout = TimeSpan.FromSeconds(30) };
				HttpResponseMessage r = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				string body = await r.Content.ReadAsStringAsync();
				return r.IsSuccessStatusCode ? (body, null) : (body, (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { return (null, e.GetBaseException().Message); }
		}
		// As in the engine, no answer comes in the frame of the request. The frames run faster than the clock:
		// a poll waits a little for the answer, so it comes on the first poll after that frame.
		public bool isDone => Time.frameCount > madeInFrame && task.Wait(TimeSpan.FromSeconds(5));
		public string error => isDone ? task.Result.error : null;
		public string text => isDone ? task.Result.text ?? "" : "";
	}
}
