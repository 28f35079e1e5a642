// Stand-in for Unity 4's object model: Object, Component, Behaviour, MonoBehaviour, GameObject,
// Transform (real parent/child TRS), the coroutine yield types and HideInInspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int untilFrame;
		internal double until;
		internal Coroutine waitFor;

		internal bool Ready => Time.frameCount >= untilFrame && Engine.now >= until - 1e-6 && (waitFor == null || waitFor.done);

		/// <summary>Runs to the next yield, entering nested enumerators at once.</summary>
		internal void Advance()
		{
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); break; }
				if (done) return;
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator sub) { stack.Push(sub); continue; }
				untilFrame = Time.frameCount + 1;
				until = y is WaitForSeconds w ? Engine.now + w.seconds : 0;
				waitFor = y as Coroutine;
				return;
			}
			done = true;
		}
	}

	public class Object
	{
		static int lastId;
		int id = ++lastId;
		internal string m_name = "";
		internal bool destroyed;

		public string name
		{
			get { return this is Component c ? c.m_go.m_name : m_name; }
			set { if (this is Component c) c.m_go.m_name = value; else m_name = value; }
		}

		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other == null ? destroyed : other is Object o && this == o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return exists != null; }

		/// <summary>A GameObject is cloned with its hierarchy and components (joining the scene); other objects member-wise.</summary>
		public static Object Instantiate(Object original)
		{
			if (original is GameObject g) return GameObject.Clone(g);
			// Any other Object, a component included, is copied alone with MemberwiseClone, so the
			// copy still points at the original's GameObject. Unity's Instantiate of a component
			// instead clones the component's whole GameObject and returns the matching component
			// of that clone.
			Object o = (Object)original.MemberwiseClone();
			o.id = ++lastId;
			return o;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (obj != null) Engine.doomed.Add(new KeyValuePair<Object, double>(obj, Engine.now + t)); }
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go.transform; } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_go.GetComponent(type); }
		public Component GetComponent(string type) { return m_go.GetComponent(type); }
		public T GetComponentInChildren<T>() where T : Component { return m_go.GetComponentInChildren<T>(); }
		public T[] GetComponents<T>() where T : Component { return m_go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_go.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { m_go.SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_go.SendMessageUpwards(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		/// <summary>Switching fires OnEnable/OnDisable on an active object; coroutines go on.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour mb)
				{
					if (value) Engine.Wake(mb);
					else if (mb.isOn) { mb.isOn = false; Engine.Call(mb, "OnDisable"); }
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.Pick(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)Engine.Run(this, m, value), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.timers.Add(new Engine.Timer { owner = this, name = methodName, due = Engine.now + time, rate = repeatRate });
		}
		public void CancelInvoke() { Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this)); }
		public void CancelInvoke(string methodName) { Engine.timers.RemoveAll(t => ReferenceEquals(t.owner, this) && t.name == methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool m_active = true, asset, placeholder;
		readonly Transform m_transform;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get { return m_transform; } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { Engine.Roots.Add(this); }

		/// <summary>An object outside the scene list: an asset, or a child that the caller links.</summary>
		internal GameObject(string name, bool asset)
		{
			m_name = name;
			this.asset = asset;
			m_transform = new Transform();
			m_transform.m_go = this;
			comps.Add(m_transform);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy); } }

		/// <summary>OnEnable/OnDisable down the hierarchy; deactivation stops coroutines; a first activation runs Awake.</summary>
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_go = this;
			comps.Add(c);
			if (placeholder && componentType.Assembly != typeof(Object).Assembly) Resources.FillInspectorFields(c);
			if (c is MonoBehaviour mb) Engine.Wake(mb);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			// On a placeholder, a missing engine-side component is added blank and returned.
			// Unity's GetComponent returns null for a component that is not there.
			return Supplied(type) ? AddComponent(type) : null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in comps) if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component
		{
			List<T> l = new List<T>();
			foreach (Component c in comps) if (c is T t) l.Add(t);
			return l.ToArray();
		}

		/// <summary>Only active objects are searched, as in Unity 4.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : Supplied(typeof(T)) ? (T)AddComponent(typeof(T)) : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> l = new List<T>();
			Collect(this, includeInactive, l);
			return l.ToArray();
		}
		static void Collect<T>(GameObject g, bool includeInactive, List<T> l) where T : Component
		{
			if (!includeInactive && !g.activeInHierarchy) return;
			foreach (Component c in g.comps) if (c is T t) l.Add(t);
			foreach (Transform ch in g.m_transform.children) Collect(ch.m_go, includeInactive, l);
		}

		/// <summary>A placeholder supplies blank engine/plug-in components, never the game's own.</summary>
		bool Supplied(Type type)
		{
			return placeholder && type.Assembly == typeof(Object).Assembly && !type.IsAbstract && typeof(Component).IsAssignableFrom(type);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (Transform t = m_transform; t != null; t = t.m_parent) any |= Engine.Send(t.m_go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		/// <summary>By name over the active scene objects; "a/b" is child b of root a.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject r in Engine.Roots.ToArray())
			{
				GameObject g = path.Length == 1 ? Search(r, path[0]) : r.m_name == path[0] ? r.m_transform.Child(path[1], false)?.m_go : null;
				if (g != null && g.activeInHierarchy) return g;
			}
			return null;
		}
		static GameObject Search(GameObject g, string name)
		{
			if (!g.m_active) return null;
			if (g.m_name == name) return g;
			foreach (Transform ch in g.m_transform.children)
			{
				GameObject f = Search(ch.m_go, name);
				if (f != null) return f;
			}
			return null;
		}

		/// <summary>Instantiate: copies names, flags, TRS and components' serialized fields, remapping references inside the copy.</summary>
		internal static GameObject Clone(GameObject src)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, null, map);
			root.m_name = src.m_name + "(Clone)";
			root.m_transform.lp = src.m_transform.position;
			root.m_transform.lr = src.m_transform.rotation;
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			Engine.Roots.Add(root);
			Engine.Activate(root);
			return root;
		}
		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.m_name, false) { m_active = s.m_active, placeholder = s.placeholder, tag = s.tag, layer = s.layer };
			Transform t = g.m_transform, st = s.m_transform;
			t.lp = st.lp; t.lr = st.lr; t.ls = st.ls;
			if (parent != null) t.Link(parent);
			map[s] = g;
			map[st] = t;
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_go = g;
				g.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children) Copy(ch.m_go, t, map);
			return g;
		}
		/// <summary>The game's public fields, and every field of the stand-ins' own types: values, strings and object references.</summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields of the game's own types are skipped even where Unity would
					// serialize them through SerializeField. Such fields in the copy keep the
					// values its constructor gave them.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || t.Assembly == typeof(Object).Assembly)) continue;
					object v = f.GetValue(src);
					// Only Object references, value types and strings are copied. Arrays, lists
					// and other reference fields keep the values the copy's constructor set,
					// whereas Unity's Instantiate also copies serialized arrays, lists and
					// serializable classes.
					if (typeof(Object).IsAssignableFrom(f.FieldType)) f.SetValue(dst, v != null && map.TryGetValue((Object)v, out Object m) ? m : v);
					else if (f.FieldType.IsValueType || f.FieldType == typeof(string)) f.SetValue(dst, v);
				}
		}
	}

	public class Transform : Component
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		internal Vector3 lossy { get { return m_parent == null ? ls : Vector3.Scale(m_parent.lossy, ls); } }

		public Vector3 position
		{
			get { return m_parent == null ? lp : m_parent.position + m_parent.rotation * Vector3.Scale(m_parent.lossy, lp); }
			set { lp = m_parent == null ? value : Div(Quaternion.Inverse(m_parent.rotation) * (value - m_parent.position), m_parent.lossy); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? lr : m_parent.rotation * lr; }
			set { lr = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		static Vector3 Div(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		/// <summary>Keeps the world position, rotation and scale; null makes the object a scene root.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (ReferenceEquals(value, m_parent)) return;
				Vector3 p = position, s = lossy;
				Quaternion r = rotation;
				bool was = m_go.activeInHierarchy;
				if (m_parent != null) m_parent.children.Remove(this);
				else Engine.Roots.Remove(m_go);
				m_parent = null;
				if (value != null) Link(value);
				else if (!m_go.asset) Engine.Roots.Add(m_go);
				position = p;
				rotation = r;
				ls = m_parent == null ? s : Div(s, m_parent.lossy);
				Engine.ActiveChanged(m_go, was);
			}
		}
		internal void Link(Transform p) { m_parent = p; p.children.Add(this); }

		public int childCount { get { return children.Count; } }
		[Obsolete("use Transform.childCount instead.")]
		public int GetChildCount() { return children.Count; }

		/// <summary>On a placeholder, missing children up to index are supplied blank.</summary>
		public Transform GetChild(int index)
		{
			while (m_go.placeholder && children.Count <= index) Blank(children.Count.ToString());
			return children[index];
		}
		public Transform FindChild(string name) { return Child(name, true); }

		/// <summary>Follows a path "a/b"; on a placeholder (when supplying) a missing child is made blank.</summary>
		internal Transform Child(string path, bool supply)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.Find(c => c.m_go.m_name == part);
				if (next == null && supply && t.m_go.placeholder) next = t.Blank(part);
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		internal Transform Blank(string name)
		{
			GameObject g = new GameObject(name, m_go.asset) { placeholder = true };
			g.transform.Link(this);
			return g.transform;
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
	}
}
