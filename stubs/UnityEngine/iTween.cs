// Stands in for iTween and its path component (iTweenPath): each call adds a tween component that
// animates the transform over simulated time, then sends oncomplete and removes itself.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only six ease types exist here, where iTween offers many more (bounce, elastic and others). Ease
/// below treats spring as linear, unlike iTween's spring curve.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeOutExpo, linear, spring }

	enum Kind { Move, Rotate, Scale, Shake, Fade }

	/// <summary>The fade alpha of each object (renderers are not modelled); 1 when never faded.</summary>
	static readonly Dictionary<GameObject, float> alphas = new Dictionary<GameObject, float>();

	Kind kind;
	bool from, local, begun;
	Hashtable args;
	Vector3 start, end;
	Vector3[] path;
	float time, startTime;
	EaseType ease;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, false); }
	public static void MoveFrom(GameObject target, Vector3 position, float time) { MoveFrom(target, Hash("position", position, "time", time)); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, false); }
	public static void ScaleFrom(GameObject target, Vector3 scale, float time) { ScaleFrom(target, Hash("scale", scale, "time", time)); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, true); }
	public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, false); }
	public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, Hash("alpha", alpha, "time", time), Kind.Fade, false); }
	public static void FadeFrom(GameObject target, float alpha, float time) { Launch(target, Hash("alpha", alpha, "time", time), Kind.Fade, true); }

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Finish(false);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool from)
	{
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[((string)e.Key).ToLowerInvariant()] = e.Value;
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.from = from;
		t.args = a;
		t.local = a["islocal"] is bool && (bool)a["islocal"];
		t.time = a["time"] != null ? System.Convert.ToSingle(a["time"]) : 1f;
		t.ease = a["easetype"] is EaseType ? (EaseType)a["easetype"] : EaseType.easeOutExpo;
		float delay = a["delay"] != null ? System.Convert.ToSingle(a["delay"]) : 0f;
		t.startTime = Time.time + delay;
		if (delay <= 0f) t.Begin();
	}

	/// <summary>Reads the start and end values once the delay is over; another running tween of the same kind on the object stops.</summary>
	void Begin()
	{
		begun = true;
		foreach (iTween t in GetComponents<iTween>())
			if (t != this && t.begun && t.enabled && t.kind == kind) t.Finish(false);
		Vector3 current = Current();
		Vector3 given = kind == Kind.Fade ? new Vector3(System.Convert.ToSingle(args["alpha"]), 0, 0)
			: kind == Kind.Rotate ? (Vector3)args["rotation"] : kind == Kind.Scale ? (Vector3)args["scale"]
			: kind == Kind.Shake ? (Vector3)args["amount"] : args["position"] != null ? (Vector3)args["position"] : current;
		start = from ? given : current;
		end = from ? current : given;
		if (kind == Kind.Move && args["path"] is Vector3[])
		{
			Vector3[] nodes = (Vector3[])args["path"];
			path = new Vector3[nodes.Length + 1];
			path[0] = current;
			nodes.CopyTo(path, 1);
			end = path[path.Length - 1];
		}
		if (kind == Kind.Shake) { start = current; end = current; }
		else Apply(start);
	}

	void Update()
	{
		if (!begun)
		{
			if (Time.time < startTime) return;
			Begin();
		}
		float elapsed = Time.time - startTime;
		if (elapsed >= time - 1e-4f) { Finish(true); return; }
		float p = Ease(elapsed / time);
		if (kind == Kind.Shake)
		{
			Vector3 amount = (Vector3)args["amount"] * (1f - elapsed / time);
			Apply(start + new Vector3(Random.Range(-amount.x, amount.x), Random.Range(-amount.y, amount.y), Random.Range(-amount.z, amount.z)));
		}
		else if (path != null) Apply(OnPath(p));
		else Apply(start + (end - start) * p);
	}

	/// <summary>
	/// Interpolates along straight segments between the nodes and gives each segment an equal share
	/// of the eased progress. With four path points, p = 0.5 gives s = 1.5, so the point is halfway
	/// between path[1] and path[2]. iTween itself moves along a curved spline through the nodes.
	/// </summary>
	Vector3 OnPath(float p)
	{
		float s = Mathf.Clamp(p, 0f, 1f) * (path.Length - 1);
		int i = System.Math.Min((int)s, path.Length - 2);
		return path[i] + (path[i + 1] - path[i]) * (s - i);
	}

	float Ease(float p)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return p * (2f - p);
			case EaseType.easeInOutQuad: return p < 0.5f ? 2f * p * p : 1f - 2f * (1f - p) * (1f - p);
			case EaseType.easeOutExpo: return 1f - (float)System.Math.Pow(2, -10 * p);
			default: return p;
		}
	}

	Vector3 Current()
	{
		switch (kind)
		{
			case Kind.Move: return local ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			case Kind.Fade: return new Vector3(GetAlpha(gameObject), 0, 0);
			default: return local ? transform.localRotation.eulerAngles : transform.rotation.eulerAngles;
		}
	}

	void Apply(Vector3 v)
	{
		switch (kind)
		{
			case Kind.Move: if (local) transform.localPosition = v; else transform.position = v; break;
			case Kind.Scale: transform.localScale = v; break;
			case Kind.Fade: alphas[gameObject] = v.x; break;
			default: if (local) transform.localRotation = Quaternion.Euler(v); else transform.rotation = Quaternion.Euler(v); break;
		}
	}

	/// <summary>Ends the tween: when completed, sets the end value and sends oncomplete (with oncompleteparams) to oncompletetarget.</summary>
	void Finish(bool completed)
	{
		enabled = false;
		Destroy(this);
		if (!completed) return;
		Apply(end);
		string oncomplete = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(oncomplete)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (args["oncompleteparams"] != null) receiver.SendMessage(oncomplete, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The alpha iTween.FadeTo/FadeFrom left on the object (1 when never faded).</summary>
	static float GetAlpha(GameObject target)
	{
		float a;
		return alphas.TryGetValue(target, out a) ? a : 1f;
	}
}

public class iTweenPath : MonoBehaviour
{
	static readonly List<iTweenPath> paths = new List<iTweenPath>();
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable() { paths.Add(this); }
	void OnDisable() { paths.Remove(this); }

	/// <summary>The nodes of the enabled path with that name (case-insensitive), or null.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in paths)
			if (string.Equals(p.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase)) return p.nodes.ToArray();
		return null;
	}
}
