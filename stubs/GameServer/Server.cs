// Stand-in for the game's server: the PHP game API, the config tables, the analytics counter and the
// bundle folder, served over HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
	/// <summary>A recorded call: the sender's uid and its `data` field as posted.</summary>
	public record Entry(string Uid, string Data);

	/// <summary>
	/// Routes: /coinpusher_&lt;platform&gt;/api/coinpusher.php, /coinpusher_&lt;platform&gt;/api/checkConfig.php,
	/// /coinpusher_&lt;platform&gt;/config/var/&lt;table&gt;, /analytics/?..., /bundles/&lt;file&gt;.
	/// </summary>
	public class Server
	{
		readonly HttpListener listener = new HttpListener();
		readonly string configDir, bundlesDir;
		readonly object gate = new object();
		readonly Dictionary<string, JsonObject> users = new Dictionary<string, JsonObject>();
		readonly List<IReadOnlyDictionary<string, string>> hits = new List<IReadOnlyDictionary<string, string>>();
		readonly List<Entry> logs = new List<Entry>(), cashPurchases = new List<Entry>();
		readonly HashSet<string> nonces = new HashSet<string>();
		Thread thread;

		public Server(int port, string configDir, string bundlesDir)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			this.configDir = configDir;
			this.bundlesDir = bundlesDir;
		}

		/// <summary>The stored user rows per uid, with the server's key names (copies).</summary>
		public IReadOnlyDictionary<string, JsonObject> Users { get { lock (gate) return users.ToDictionary(p => p.Key, p => (JsonObject)p.Value.DeepClone()); } }
		/// <summary>The query parameters of each analytics hit, in order.</summary>
		public IReadOnlyList<IReadOnlyDictionary<string, string>> Hits { get { lock (gate) return hits.ToList(); } }
		public IReadOnlyList<Entry> Logs { get { lock (gate) return logs.ToList(); } }
		public IReadOnlyList<Entry> CashPurchases { get { lock (gate) return cashPurchases.ToList(); } }

		public void Start()
		{
			listener.Start();
			thread = new Thread(Loop) { IsBackground = true };
			thread.Start();
		}

		public void Stop()
		{
			listener.Close();
			thread?.Join();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				(int status, byte[] body, bool json) r;
				try { r = Handle(ctx.Request); }
				catch (Exception e) { r = (500, Encoding.UTF8.GetBytes(e.Message), false); }
				Console.WriteLine(ctx.Request.HttpMethod + " " + ctx.Request.RawUrl + " -> " + r.status);
				try
				{
					ctx.Response.StatusCode = r.status;
					if (r.json) ctx.Response.ContentType = "application/json";
					ctx.Response.ContentLength64 = r.body.Length;
					ctx.Response.OutputStream.Write(r.body, 0, r.body.Length);
					ctx.Response.Close();
				}
				catch (Exception) { } // the client went away, or the listener already answered (e.g. 411)
			}
		}

		(int, byte[], bool) Handle(HttpListenerRequest req)
		{
			// Not unescaped: an encoded "/" or ".." stays part of a name and cannot leave a folder.
			string[] parts = req.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string file = null;
			if (parts.Length > 0 && parts[0] == "analytics")
			{
				NameValueCollection q = req.QueryString;
				lock (gate) hits.Add(q.AllKeys.ToDictionary(k => k, k => q[k]));
				return (200, Encoding.UTF8.GetBytes("ok"), false);
			}
			if (parts.Length > 1 && parts[0] == "bundles")
				file = Path.Combine(bundlesDir, Path.Combine(parts[1..]));
			else if (parts.Length > 1 && parts[0].StartsWith("coinpusher_"))
			{
				string route = string.Join("/", parts[1..]);
				if (route == "api/coinpusher.php")
				{
					NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(req.InputStream).ReadToEnd());
					return Json(Api(form["uid"] ?? "", form["mod"], form["act"], form["data"]));
				}
				if (route == "api/checkConfig.php")
					return Json(Reply(CheckConfig()));
				if (parts.Length == 4 && parts[1] == "config" && parts[2] == "var")
					file = Path.Combine(configDir, parts[3] + ".json");
			}
			if (file != null && File.Exists(file))
				return (200, File.ReadAllBytes(file), false);
			return (404, Encoding.UTF8.GetBytes("not found"), false);
		}

		JsonObject Api(string uid, string mod, string act, string data)
		{
			string call = mod + "/" + act;
			lock (gate)
			{
				if (call == "user/saveUserInfo")
				{
					users[uid] = ToRow(JsonNode.Parse(data).AsObject());
					return Reply(new JsonObject());
				}
				if (call == "user/loadUserInfo" || call == "debug/debugUser")
					return Reply(users.TryGetValue(uid, out JsonObject row) ? row.DeepClone() : new JsonObject());
				if (call.StartsWith("payment/buyItemReport"))
				{
					string nonce = Guid.NewGuid().ToString("N");
					nonces.Add(nonce);
					return Reply(new JsonObject { ["nonce"] = nonce });
				}
				if (call.StartsWith("payment/confirmedByFE"))
					return nonces.Remove((string)JsonNode.Parse(data)["nonce"]) ? Reply(new JsonObject()) : Fail("unknown or used nonce");
				if (call == "payment/buyItemByCash" || call == "user/writeLog")
				{
					(act == "writeLog" ? logs : cashPurchases).Add(new Entry(uid, data));
					return Reply(new JsonObject());
				}
			}
			return Fail("unknown call " + call);
		}

		/// <summary>
		/// The posted user as the server's row: the game posts completeJackpot, the column is
		/// completeJackPot; a null field is stored as "" as a text column would hold it.
		/// </summary>
		static JsonObject ToRow(JsonObject posted)
		{
			JsonObject row = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> p in posted)
				row[p.Key == "completeJackpot" ? "completeJackPot" : p.Key] = p.Value?.DeepClone() ?? "";
			return row;
		}

		JsonObject CheckConfig()
		{
			JsonObject md5s = new JsonObject();
			foreach (string f in Directory.GetFiles(configDir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
				md5s[Path.GetFileNameWithoutExtension(f)] = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(f)));
			return md5s;
		}

		static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static JsonObject Reply(JsonNode data) => new JsonObject { ["code"] = 0, ["data"] = data };
		static JsonObject Fail(string msg) => new JsonObject { ["code"] = 1, ["msg"] = msg };
		static (int, byte[], bool) Json(JsonObject o) => (200, Encoding.UTF8.GetBytes(o.ToJsonString(Plain)), true);
	}
}
