// Stands in for the Unity player: builds the scene the engine would load, runs frames,
// feeds the input typed on stdin and prints the screen.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		string mode = "game", server = "127.0.0.1:8085", data = Path.Combine(Path.GetTempPath(), "coinpusher-data");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server") server = args[++i];
			else if (args[i] == "--data") data = args[++i];
			else mode = args[i];
		}
		Directory.CreateDirectory(data);
		Engine.Reset(AppContext.BaseDirectory, Path.GetFullPath(data));
		DordeTix.baseUrl = "http://" + server + "/analytics";
		switch (mode)
		{
			case "game": BuildGame(server); break;
			case "iab": BuildIab(); break;
			case "ads": new GameObject("AdAndroidDemoMain").AddComponent<AdAndroidDemoMain>(); break;
			case "bundles": RunBundles(); break;
			default: Console.Error.WriteLine("usage: Player [game|iab|ads|bundles] [--server HOST:PORT] [--data DIR]"); return 2;
		}
		Engine.Step();
		string line;
		while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			Engine.Print("> " + line.Trim());
			try
			{
				if (!Command(line.Trim())) break;
			}
			catch (Exception e)
			{
				Engine.Print("error: " + e.Message);
			}
		}
		return 0;
	}

	/// <summary>The "Entrance" scene: Entrance in Local mode at the server stand-in, its three cameras and the NGUI root.</summary>
	static void BuildGame(string server)
	{
		Global.debuger = false;
		GameObject ui = new GameObject("UI Root (2D)");
		Camera guiCamera = Child(ui, "Camera").AddComponent<Camera>();
		GameObject anchor = Child(guiCamera.gameObject, "Anchor");
		Child(anchor, "Active");
		Child(anchor, "Cache");
		GameObject entranceObject = new GameObject("Entrance");
		Entrance entrance = entranceObject.AddComponent<Entrance>();
		entrance.runMode = Entrance.RUNNING_MODE.Local;
		entrance.localServer = server;
		entrance.platform = "Android";
		entrance.gameCamera = new GameObject("GameCamera").AddComponent<Camera>();
		// Above the board looking down on it, the monsters toward the top of the screen.
		entrance.gameCamera.transform.position = new Vector3(0, 14, -4);
		entrance.gameCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
		entrance.guiCamera = guiCamera;
		entrance.backgroundCamera = new GameObject("BackgroundCamera").AddComponent<Camera>();
		// What a missed arrow touches (BulletView).
		new GameObject("dropPanel").AddComponent<BoxCollider>();
	}

	static void BuildIab()
	{
		GameObject main = new GameObject("AppMain");
		UILabel label = Child(main, "InfoLabel").AddComponent<UILabel>();
		main.AddComponent<AppMain>().infoLab = label;
	}

	static void RunBundles()
	{
		BootManager.SuccessCallback = delegate
		{
			Engine.Print("bundles: ready");
			UnityEngine.Object asset = ResManager.getObject("Coin", true);
			Engine.Print("asset: " + (asset == null ? "not found" : asset.name));
		};
		BootManager.ErrorCallback = delegate(string msg) { Engine.Print("bundles: error " + msg); };
		BootManager.init();
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	static bool Command(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Substring(w[0].Length).Trim();
		switch (w[0])
		{
			case "tap": Input.Tap(new Vector2(F(w[1]), F(w[2]))); Engine.Step(); break;
			case "click":
				int n;
				if (w.Length > 2 && int.TryParse(w[w.Length - 1], out n)) rest = rest.Remove(rest.LastIndexOf(' ')).Trim();
				else n = 1;
				Find(rest, n).SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Engine.Step();
				break;
			case "slide": Find(w[1]).GetComponent<UISlider>().sliderValue = F(w[2]); Engine.Step(); break;
			case "button": GUI.Press(rest.Trim('"')); Engine.Step(); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Step(); break;
			case "wait": Engine.Run(F(w[1])); break;
			case "show": Show(w.Length > 1 ? rest : null); break;
			case "move": Find(w[1]).transform.position = new Vector3(F(w[2]), F(w[3]), F(w[4])); Engine.Step(); break;
			case "trigger":
				GameObject other = Find(w[2]);
				Collider c = other.GetComponent<Collider>() ?? other.AddComponent<BoxCollider>();
				Find(w[1]).SendMessage("OnTriggerEnter", c, SendMessageOptions.DontRequireReceiver);
				Engine.Step();
				break;
			case "quit": return false;
			default: Engine.Print("unknown command: " + w[0]); break;
		}
		return true;
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	static IEnumerable<Transform> Walk(Transform t)
	{
		yield return t;
		for (int i = 0; i < t.childCount; i++)
			foreach (Transform c in Walk(t.GetChild(i))) yield return c;
	}

	static IEnumerable<Transform> Active()
	{
		return Engine.Roots.ToList().SelectMany(r => Walk(r.transform)).Where(t => t.gameObject.activeInHierarchy);
	}

	/// <summary>The nth (from 1) active object whose path is PATH or ends with "/PATH".</summary>
	static GameObject Find(string path, int nth = 1)
	{
		foreach (Transform t in Active())
		{
			string p = PathOf(t);
			if ((p == path || p.EndsWith("/" + path)) && --nth == 0) return t.gameObject;
		}
		throw new Exception("no active object " + path);
	}

	/// <summary>Prints the active objects under PATH (all when none) with their label texts, sprite names and bar values; a disabled sprite is marked hidden.</summary>
	static void Show(string path)
	{
		IEnumerable<Transform> roots = path == null ? Engine.Roots.ToList().Select(r => r.transform) : new[] { Find(path).transform };
		foreach (Transform root in roots)
		{
			// GetComponentsInChildren, unlike GetComponent, supplies nothing on a placeholder.
			Dictionary<GameObject, UILabel> labels = new Dictionary<GameObject, UILabel>();
			Dictionary<GameObject, UISprite> sprites = new Dictionary<GameObject, UISprite>();
			foreach (UILabel l in root.GetComponentsInChildren<UILabel>()) labels[l.gameObject] = l;
			foreach (UISprite sp in root.GetComponentsInChildren<UISprite>()) sprites[sp.gameObject] = sp;
			Dictionary<GameObject, string> tkSprites = new Dictionary<GameObject, string>();
			foreach (tk2dBaseSprite ts in root.GetComponentsInChildren<tk2dBaseSprite>()) tkSprites[ts.gameObject] = ts.CurrentSprite.name;
			Dictionary<GameObject, float> bars = new Dictionary<GameObject, float>();
			foreach (UISlider sl in root.GetComponentsInChildren<UISlider>()) bars[sl.gameObject] = sl.sliderValue;
			foreach (tk2dProgressBar pb in root.GetComponentsInChildren<tk2dProgressBar>()) bars[pb.gameObject] = pb.Value;
			foreach (Transform t in Walk(root).Where(x => x.gameObject.activeInHierarchy))
			{
				string s = PathOf(t);
				UILabel label;
				UISprite sprite;
				if (labels.TryGetValue(t.gameObject, out label) && !string.IsNullOrEmpty(label.text)) s += " label=\"" + label.text + "\"";
				if (sprites.TryGetValue(t.gameObject, out sprite) && !string.IsNullOrEmpty(sprite.spriteName)) s += " sprite=" + sprite.spriteName;
				if (sprite != null && !sprite.enabled) s += " hidden";
				string tkName;
				if (tkSprites.TryGetValue(t.gameObject, out tkName) && !string.IsNullOrEmpty(tkName)) s += " sprite=" + tkName;
				float bar;
				if (bars.TryGetValue(t.gameObject, out bar)) s += " value=" + bar.ToString("0.##", CultureInfo.InvariantCulture);
				Engine.Print(s);
			}
		}
	}
}
