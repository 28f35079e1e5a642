// Stand-in for what Unity 4 takes from the device: Time, Input (touches, mouse, keys fed by the
// host for one frame), Screen, Application, SystemInfo, Debug (printed lines) and GUI.Button.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	/// <summary>What the host feeds (Tap, PressKey) holds during the next frame only.</summary>
	public static class Input
	{
		static Vector2? pendingTap;
		static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		static bool down, up, upNext;
		static Vector3 mouse;

		/// <summary>A touch (phase Began) and a mouse button 0 press at pos, screen pixels from the bottom left.</summary>
		public static void Tap(Vector2 screenPos) { pendingTap = screenPos; }
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			up = upNext;
			upNext = false;
			if (pendingTap is Vector2 p)
			{
				mouse = p;
				down = upNext = true;
				// A tap shows as a single Began touch for one frame and then vanishes with no
				// Ended phase. Unity reports an Ended touch when the finger lifts.
				current = new[] { new Touch { position = p, phase = TouchPhase.Began } };
				pendingTap = null;
			}
			keys.UnionWith(pendingKeys);
			pendingKeys.Clear();
		}
		internal static void EndFrame()
		{
			down = up = false;
			current = new Touch[0];
			keys.Clear();
		}
		internal static void Clear()
		{
			EndFrame();
			pendingTap = null;
			pendingKeys.Clear();
			upNext = false;
			mouse = Vector3.zero;
		}

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Touch GetTouch(int index) { return current[index]; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string dataPath { get; set; } = Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory);
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Set by Quit: the host stops.</summary>
		public static bool isQuitRequested { get; set; }

		public static void Quit() { isQuitRequested = true; Engine.Print("[app] quit"); }
		public static void OpenURL(string url) { Engine.Print("[app] open " + url); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get; set; } = "Stand-in device";

		/// <summary>Made once and kept in the persistent folder.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string f = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
				if (!File.Exists(f))
				{
					Directory.CreateDirectory(Application.persistentDataPath);
					File.WriteAllText(f, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(f).Trim();
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(Text(message)); }
		public static void LogWarning(object message) { Engine.Print("Warning: " + Text(message)); }
		public static void LogError(object message) { Engine.Print("Error: " + Text(message)); }
		/// <summary>Type, message and the top of the stack, on one line.</summary>
		public static void LogException(Exception exception)
		{
			string top = exception.StackTrace == null ? "" : " " + exception.StackTrace.Split('\n')[0].Trim();
			LogError(exception.GetType().Name + ": " + exception.Message + top);
		}
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}

	/// <summary>Immediate-mode buttons: one the host pressed (Press) answers true once during the next frame.</summary>
	public static class GUI
	{
		static readonly List<string> pending = new List<string>(), pressed = new List<string>();

		public static void Press(string label) { pending.Add(label); }
		internal static void BeginFrame() { pressed.AddRange(pending); pending.Clear(); }
		internal static void EndFrame() { pressed.Clear(); }
		internal static void Clear() { pending.Clear(); pressed.Clear(); }

		/// <summary>
		/// The rectangle is ignored and the button is matched by its label alone, each pressed
		/// label answering true once. Unity checks the click against the rectangle.
		/// </summary>
		public static bool Button(Rect position, string text) { return pressed.Remove(text); }
	}
}
