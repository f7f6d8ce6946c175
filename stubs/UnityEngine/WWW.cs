// Stand-in for the Unity engine: WWWForm, and WWW as a real HTTP POST through System.Net.Http. It is
// not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
		}

		// The fields url-encoded as key=value&..., in UTF-8.
		public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
	}


	public class WWW
	{
		// No cookie handling of its own: PHPWrapper keeps the session cookie itself.
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });

		readonly Task request;

		public string text { get; private set; } = string.Empty;
		// The reply's header names upper-cased.
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
		public bool isDone => request.IsCompleted;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			request = Post(url, postData, headers);
		}

		// A failed request ends with an empty text and no headers.
		async Task Post(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
				message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				foreach (var header in headers)
					message.Headers.TryAddWithoutValidation(header.Key, header.Value);
				using (var response = await client.SendAsync(message))
				{
					var body = await response.Content.ReadAsStringAsync();
					responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(header => header.Key.ToUpperInvariant(), header => string.Join(", ", header.Value));
					text = body;
				}
			}
			catch (Exception)
			{
			}
		}
	}
}
