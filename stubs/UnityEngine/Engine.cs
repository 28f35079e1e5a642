// Stand-in for the Unity player loop: the host's entry (Reset, Step, Run), the scene roots and the
// scheduler of messages (Awake/Start/Update/OnGUI...), coroutines, Invoke timers and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Each Step advances this fixed 1/30 s, multiplied by timeScale, however much real time
		/// passes. Unity measures the real length of each frame instead.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Where Debug.Log and the stand-ins print.</summary>
		public static Action<string> Output = Console.WriteLine;

		/// <summary>The scene's root objects (not assets), in creation order.</summary>
		public static List<GameObject> Roots { get; } = new List<GameObject>();

		internal sealed class Timer { public MonoBehaviour owner; public string name; public double due; public float rate; }

		internal static double now;
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Timer> timers = new List<Timer>();
		internal static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static void Print(string line) { Output(line); }

		/// <summary>An empty scene at time 0; dataPath is the folder holding Resources/.</summary>
		public static void Reset(string dataPath, string persistentDataPath)
		{
			foreach (GameObject g in Roots) Forget(g);
			Roots.Clear();
			coroutines.Clear();
			timers.Clear();
			doomed.Clear();
			now = 0;
			Time.time = Time.deltaTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			GUI.Clear();
			Resources.Clear();
			Application.dataPath = Path.TrimEndingDirectorySeparator(dataPath);
			Application.persistentDataPath = Path.TrimEndingDirectorySeparator(persistentDataPath);
			Application.isQuitRequested = false;
		}
		internal static void Forget(GameObject g)
		{
			g.destroyed = true;
			foreach (Component c in g.comps) c.destroyed = true;
			foreach (Transform ch in g.transform.children) Forget(ch.gameObject);
		}

		/// <summary>One frame: input, Start, Update, LateUpdate, OnGUI, coroutines, Invoke timers, then Destroy.</summary>
		public static void Step()
		{
			Input.BeginFrame();
			GUI.BeginFrame();
			Time.frameCount++;
			Time.deltaTime = FrameTime * Time.timeScale;
			now += Time.deltaTime;
			Time.time = (float)now;

			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject r in Roots.ToArray()) Behaviours(r, all);
			foreach (MonoBehaviour mb in all)
				if (!mb.started && Running(mb)) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate is never sent, and OnGUI goes out once per frame. Unity sends
			// FixedUpdate on its own fixed step and sends OnGUI at least twice a frame, for layout
			// and for repaint.
			foreach (string msg in new[] { "Update", "LateUpdate", "OnGUI" })
				foreach (MonoBehaviour mb in all)
					if (mb.started && Running(mb)) Call(mb, msg);

			// Coroutines resume here after OnGUI. Unity resumes those waiting on null or
			// WaitForSeconds after Update and before LateUpdate, so a LateUpdate here sees state
			// that such a coroutine has not yet changed this frame.
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.Ready) c.Advance();
			coroutines.RemoveAll(c => c.done);

			foreach (Timer t in timers.ToArray())
			{
				if (!timers.Contains(t) || now < t.due - 1e-6) continue;
				if (t.rate < 0) timers.Remove(t);
				else t.due += t.rate;
				MethodInfo m = Pick(t.owner.GetType(), t.name, null);
				if (m != null) Run(t.owner, m, null);
				else Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.name + " couldn't be called.");
			}

			for (List<KeyValuePair<Object, double>> due; (due = doomed.FindAll(d => d.Value <= now + 1e-6)).Count > 0; )
			{
				doomed.RemoveAll(d => d.Value <= now + 1e-6);
				foreach (KeyValuePair<Object, double> d in due) Kill(d.Key);
			}
			Input.EndFrame();
			GUI.EndFrame();
		}

		/// <summary>Steps until that much simulated time has passed.</summary>
		public static void Run(float seconds)
		{
			for (double end = now + seconds - 1e-6; now < end; ) Step();
		}

		static void Behaviours(GameObject g, List<MonoBehaviour> all)
		{
			if (!g.activeSelf) return;
			foreach (Component c in g.comps) if (c is MonoBehaviour mb) all.Add(mb);
			foreach (Transform ch in g.transform.children) Behaviours(ch.gameObject, all);
		}

		internal static bool Live(GameObject g) { return !g.asset && !g.destroyed && g.activeInHierarchy; }
		static bool Running(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && Live(mb.gameObject); }

		/// <summary>Awake once, then OnEnable, for a behaviour on an active scene object.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !Live(mb.gameObject)) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
			if (mb.enabled && !mb.isOn && !mb.destroyed && Live(mb.gameObject)) { mb.isOn = true; Call(mb, "OnEnable"); }
		}

		internal static void Activate(GameObject g)
		{
			if (!Live(g)) return;
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
			foreach (Transform ch in g.transform.children.ToArray()) if (ch.gameObject.activeSelf) Activate(ch.gameObject);
		}

		static void Deactivate(GameObject g)
		{
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
					StopCoroutines(mb, null);
				}
			foreach (Transform ch in g.transform.children.ToArray()) if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
		}

		internal static void ActiveChanged(GameObject g, bool was)
		{
			if (g.asset || g.destroyed || was == g.activeInHierarchy) return;
			if (was) Deactivate(g);
			else Activate(g);
		}

		static void Kill(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				KillTree(g);
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				else Roots.Remove(g);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c)
			{
				KillComponent(c);
				c.gameObject.comps.Remove(c);
			}
			else o.destroyed = true;
		}
		static void KillTree(GameObject g)
		{
			foreach (Component c in g.comps.ToArray()) KillComponent(c);
			foreach (Transform ch in g.transform.children.ToArray()) KillTree(ch.gameObject);
			g.destroyed = true;
		}
		static void KillComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
				timers.RemoveAll(t => ReferenceEquals(t.owner, mb));
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string name)
		{
			if (!Live(mb.gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, name = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Advance();
			return c;
		}
		internal static void StopCoroutines(MonoBehaviour mb, string name)
		{
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, mb) && (name == null || c.name == name)) c.done = true;
		}

		/// <summary>Every component's method of that name, private too (an IEnumerator one starts a coroutine); false when none has it.</summary>
		internal static bool Send(GameObject g, string name, object value)
		{
			if (!g.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in g.comps.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? Pick(c.GetType(), name, value) : null;
				if (m == null) continue;
				any = true;
				if (Run(c, m, value) is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			return any;
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Pick(mb.GetType(), name, null);
			if (m != null && Run(mb, m, null) is IEnumerator e) mb.StartCoroutine(e);
		}

		/// <summary>A method of that name taking the value, else one with no parameter; the most derived first.</summary>
		internal static MethodInfo Pick(Type type, string name, object value)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> l = new List<MethodInfo>();
				for (Type t = type; t != null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
				methods[(type, name)] = found = l.ToArray();
			}
			if (value != null) foreach (MethodInfo m in found) if (Takes(m, value)) return m;
			foreach (MethodInfo m in found) if (m.GetParameters().Length == 0) return m;
			if (value == null) foreach (MethodInfo m in found) if (Takes(m, null)) return m;
			return null;
		}
		static bool Takes(MethodInfo m, object value)
		{
			ParameterInfo[] p = m.GetParameters();
			return p.Length == 1 && (value != null ? p[0].ParameterType.IsInstanceOfType(value) : !p[0].ParameterType.IsValueType);
		}

		/// <summary>Calls it; an exception is printed and the frame goes on, as in Unity.</summary>
		internal static object Run(object target, MethodInfo m, object value)
		{
			try
			{
				return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { value } : null, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}
	}
}
