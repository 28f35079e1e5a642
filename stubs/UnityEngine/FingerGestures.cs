// Stands in for the FingerGestures 2.x core: the FingerGestures base (fingers, phases, the
// per-frame OnFingersUpdated event) that src/MouseGestures.cs and src/FGComponent.cs build on.
using System.Collections.Generic;
using UnityEngine;

public abstract class FingerGestures : MonoBehaviour
{
	public enum FingerPhase { None, Began, Moved, Stationary, Ended }

	public interface IFingerList
	{
		int Count { get; }
		Finger this[int index] { get; }
	}

	public delegate void FingersUpdatedEventDelegate();

	/// <summary>Raised every frame after the fingers were updated.</summary>
	public static event FingersUpdatedEventDelegate OnFingersUpdated;

	class FingerList : List<Finger>, IFingerList { }

	static readonly FingerList touches = new FingerList();
	/// <summary>The fingers touching this frame (Began, Moved or Stationary).</summary>
	public static IFingerList Touches { get { return touches; } }

	public class Finger
	{
		public Finger(int index) { Index = index; }
		public int Index { get; private set; }
		public FingerPhase Phase { get; internal set; }
		public Vector2 Position { get; internal set; }
		public Vector2 StartPosition { get; internal set; }
		public bool IsDown { get { return Phase == FingerPhase.Began || Phase == FingerPhase.Moved || Phase == FingerPhase.Stationary; } }
	}

	Finger[] fingers = new Finger[0];

	public abstract int MaxFingers { get; }
	protected abstract FingerPhase GetPhase(Finger finger);
	protected abstract Vector2 GetPosition(Finger finger);

	protected virtual void Start()
	{
		fingers = new Finger[MaxFingers];
		for (int i = 0; i < fingers.Length; i++) fingers[i] = new Finger(i);
	}

	/// <summary>Reads each finger's phase (against its last position), then its position, and tells the listeners.</summary>
	protected virtual void Update()
	{
		touches.Clear();
		foreach (Finger f in fingers)
		{
			f.Phase = GetPhase(f);
			f.Position = GetPosition(f);
			if (f.Phase == FingerPhase.Began) f.StartPosition = f.Position;
			if (f.IsDown) touches.Add(f);
		}
		if (OnFingersUpdated != null) OnFingersUpdated();
	}
}
