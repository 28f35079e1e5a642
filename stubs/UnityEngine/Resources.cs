// Stand-in for Unity 4's Resources, TextAsset and AssetBundle. Assets come from
// <Application.dataPath>/Resources/: text files, prefab descriptions (JSON naming the game's
// components), physic materials; what is missing is art, given as blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }
		public string text { get { return Decode(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
		/// <summary>UTF-8 (a byte order mark is dropped).</summary>
		internal static string Decode(byte[] data) { return new StreamReader(new MemoryStream(data)).ReadToEnd(); }
	}

	/// <summary>The bundle's bytes; what it holds is art, so each asset asked for is a blank placeholder.</summary>
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		internal readonly byte[] bytes;
		internal AssetBundle(byte[] bytes) { this.bytes = bytes; }

		public Object Load(string name, Type type)
		{
			if (!type.IsAssignableFrom(typeof(GameObject))) return null;
			if (!loaded.TryGetValue(name, out Object o)) loaded[name] = o = Resources.Placeholder(name);
			return o;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static Dictionary<string, string> files;
		static string indexed;
		static readonly string[] kinds = { ".txt", ".json", ".xml", ".bytes", ".prefab", ".physicMaterial" };

		internal static void Clear()
		{
			foreach (Object o in cache.Values) if (o is GameObject g) Engine.Forget(g); else o.destroyed = true;
			cache.Clear();
			files = null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>The same path gives the same asset. No file: a placeholder GameObject (or a blank AudioClip) when the type allows one, else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path.ToLowerInvariant() + (systemTypeInstance == typeof(AudioClip) ? "|clip" : "");
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (!cache.TryGetValue(key, out Object o))
			{
				string file = FileOf(path);
				if (file != null) o = FromFile(file, Path.GetFileNameWithoutExtension(file));
				else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject))) o = Placeholder(name);
				else if (systemTypeInstance == typeof(AudioClip)) o = new AudioClip(name);
				if (o != null) cache[key] = o;
			}
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>Paths are matched without regard to case, as Unity does.</summary>
		static string FileOf(string path)
		{
			string root = Path.Combine(Application.dataPath, "Resources");
			if (files == null || indexed != root)
			{
				files = new Dictionary<string, string>();
				indexed = root;
				if (Directory.Exists(root))
					foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
						if (Array.IndexOf(kinds, Path.GetExtension(f)) >= 0)
							files.TryAdd(Path.ChangeExtension(Path.GetRelativePath(root, f), null).Replace('\\', '/').ToLowerInvariant(), f);
			}
			return files.TryGetValue(path.ToLowerInvariant(), out string file) ? file : null;
		}

		static Object FromFile(string file, string name)
		{
			switch (Path.GetExtension(file))
			{
				case ".prefab": return Build(JsonMapper.ToObject(File.ReadAllText(file)), name, null);
				case ".physicMaterial": return new PhysicMaterial(name);
				default: return new TextAsset(File.ReadAllBytes(file)) { name = name };
			}
		}

		internal static GameObject Placeholder(string name) { return new GameObject(name, true) { placeholder = true }; }

		/// <summary>A prefab description: children first, then the node's components in order, then its field values.</summary>
		static GameObject Build(JsonData d, string name, Transform parent)
		{
			GameObject g = Placeholder(name);
			if (parent != null) g.transform.Link(parent);
			if (d.ContainsKey("children"))
				foreach (string k in d["children"].Keys) Build(d["children"][k], k, g.transform);
			if (d.ContainsKey("components"))
				for (int i = 0; i < d["components"].Count; i++) g.AddComponent(TypeOf((string)d["components"][i]));
			if (d.ContainsKey("fields"))
				foreach (string k in d["fields"].Keys)
					foreach (Component c in g.comps.ToArray()) Set(c, k, d["fields"][k]);
			return g;
		}

		/// <summary>A component type by name over the loaded assemblies, the global namespace first.</summary>
		static Type TypeOf(string name)
		{
			if (types.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				if ((t = a.GetType(name)) != null) break;
			t ??= typeof(Object).Assembly.GetType("UnityEngine." + name);
			if (t == null) throw new Exception("Prefab component type not found: " + name);
			return types[name] = t;
		}

		static void Set(Component c, string name, JsonData v)
		{
			object raw = v.IsString ? (string)v : v.IsBoolean ? (bool)v : v.IsInt ? (int)v : v.IsLong ? (long)v : (object)(double)v;
			FieldInfo f = c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo p = f == null ? c.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public) : null;
			Type t = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
			if (t == null) return;
			object value;
			if (v.IsString && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
			{
				// A reference given as a child path: the inspector pointing at that child.
				Transform child = c.transform.FindChild((string)raw);
				value = t == typeof(GameObject) ? child.gameObject : (object)child.GetComponent(t);
			}
			else value = t.IsEnum ? Enum.Parse(t, raw.ToString()) : Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
			if (f != null) f.SetValue(c, value);
			else p.SetValue(c, value);
		}

		/// <summary>A game component added to a placeholder gets its empty inspector references: the child named after the field.</summary>
		internal static void FillInspectorFields(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				bool part = typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly;
				if (t != typeof(GameObject) && !part || f.GetValue(c) != null || f.IsDefined(typeof(HideInInspector), true)) continue;
				Transform child = c.transform.FindChild(f.Name);
				f.SetValue(c, t == typeof(GameObject) ? child.gameObject : child.GetComponent(t));
			}
		}
	}
}
