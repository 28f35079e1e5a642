// Stand-in for Unity 4's WWW and WWWForm: real HTTP (GET, or POST of a form) done in the
// constructor, so a request is complete before the next frame; "file://" reads a local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly byte[] data = new byte[0];
		AssetBundle bundle;

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, Content(form)) { }

		WWW(string url, HttpContent post)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://")) data = File.ReadAllBytes(url.Substring("file://".Length));
				else
				{
					using HttpResponseMessage res = http.Send(new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, url) { Content = post });
					MemoryStream ms = new MemoryStream();
					res.Content.ReadAsStream().CopyTo(ms);
					data = ms.ToArray();
					if (!res.IsSuccessStatusCode) error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.Message; }
		}

		static HttpContent Content(WWWForm form)
		{
			ByteArrayContent c = new ByteArrayContent(form.data);
			c.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			return c;
		}

		public string url { get; }
		/// <summary>Null on success; the failure text on an exception or a non-2xx status.</summary>
		public string error { get; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public byte[] bytes { get { return data; } }
		public string text { get { return TextAsset.Decode(data); } }
		public AssetBundle assetBundle { get { return bundle ??= new AssetBundle(data); } }
		/// <summary>Sound is art: a blank clip.</summary>
		public AudioClip audioClip { get { return new AudioClip(Path.GetFileNameWithoutExtension(url)); } }
		public void Dispose() { }
	}

	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		/// <summary>The fields, application/x-www-form-urlencoded.</summary>
		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
