// Stand-in for the engine's WWW: real HTTP through .NET's HttpClient, which honours the standard
// http_proxy variable. This machine is offline: without a proxy setting a request to any host but this
// machine fails at once.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public partial class WWWForm {
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) => fields.Add(new KeyValuePair<string, string>(name, value));
		public void AddField(string name, int value) => AddField(name, value.ToString());
	}

	public partial class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task<(string text, string error)> task;
		public readonly string url;
		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			Uri uri = new Uri(url);
			bool proxied = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY"));
			if (!uri.IsLoopback && !proxied) { task = Task.FromResult<(string, string)>((null, "Cannot resolve destination host")); return; }
			task = Send(uri, form);
		}
		static async Task<(string, string)> Send(Uri uri, WWWForm form) {
			try {
				HttpResponseMessage r = form == null ? await client.GetAsync(uri) : await client.PostAsync(uri, new FormUrlEncodedContent(form.fields));
				string body = await r.Content.ReadAsStringAsync();
				return r.IsSuccessStatusCode ? (body, null) : (body, (int)r.StatusCode + " " + r.ReasonPhrase);
			}
			catch (Exception e) { return (null, e.GetBaseException().Message); }
		}
		// The frames run faster than the clock: a poll waits a little for the answer, so it comes on the first.
		public bool isDone => task.Wait(TimeSpan.FromSeconds(5));
		public string error => isDone ? task.Result.error : null;
		public string text => isDone ? task.Result.text ?? "" : "";
		public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
		public override bool keepWaiting => !isDone;
		public void Dispose() { }
	}
}
