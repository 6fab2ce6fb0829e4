// Stand-in for the Unity engine's player loop and its static services: behaviour messages, the frame,
// coroutines, time, input, the level name, the screen, immediate-mode GUI labels and the debug log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's side of behaviours: messages, the frame and coroutines. The host drives it.</summary>
	public static class Engine
	{
		static List<Behaviour> behaviours = new List<Behaviour>();
		static HashSet<Behaviour> started = new HashSet<Behaviour>();
		static HashSet<Behaviour> awoken = new HashSet<Behaviour>();
		static List<Coroutine> coroutines = new List<Coroutine>();

		/// <summary>Empties the world: every object, behaviour, coroutine and the input and time state.</summary>
		public static void Reset()
		{
			Object.all = new List<Object>();
			behaviours.Clear();
			started.Clear();
			awoken.Clear();
			coroutines.Clear();
			Input.Clear();
			Input.held.Clear();
			GUI.labels.Clear();
			Debug.errors.Clear();
			Time.deltaTime = 0f;
		}

		static bool Running(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

		/// <summary>Calls a message method, public or not, as the engine does; an exception is logged.</summary>
		internal static void Call(Behaviour b, string message, object arg)
		{
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try
			{
				method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Added(Behaviour b)
		{
			behaviours.Add(b);
			if (b.gameObject.activeInHierarchy)
				Wake(b);
		}

		static void Wake(Behaviour b)
		{
			if (awoken.Add(b))
				Call(b, "Awake", null);
			if (Running(b))
				Call(b, "OnEnable", null);
		}

		internal static void Removed(Behaviour b)
		{
			if (Running(b))
				Call(b, "OnDisable", null);
			Call(b, "OnDestroy", null);
			behaviours.Remove(b);
			coroutines.RemoveAll(c => c.owner == b);
		}

		/// <summary>Sends OnEnable or OnDisable to the enabled behaviours under an object whose active state changed.</summary>
		internal static void ActivationChanged(GameObject go, bool active)
		{
			foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
				if (active) Wake(b);
				else if (b.enabled && !b.destroyed) Call(b, "OnDisable", null);
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeSelf)
					ActivationChanged(child.gameObject, active);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Step(c))
				coroutines.Add(c);
			return c;
		}

		static bool Step(Coroutine c)
		{
			try
			{
				return c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		/// <summary>One frame: Start where due, Update, coroutines, then LateUpdate.</summary>
		public static void Frame()
		{
			foreach (Behaviour b in behaviours.Where(Running).Where(b => !started.Contains(b)).ToList())
				if (started.Add(b))
					Call(b, "Start", null);
			foreach (Behaviour b in behaviours.Where(started.Contains).ToList())
				if (Running(b)) Call(b, "Update", null);
			foreach (Coroutine c in coroutines.ToList())
				if (Running(c.owner) && !Step(c))
					coroutines.Remove(c);
			foreach (Behaviour b in behaviours.Where(started.Contains).ToList())
				if (Running(b)) Call(b, "LateUpdate", null);
		}
	}

	public static class Time
	{
		/// <summary>Seconds since the last frame, set by the host.</summary>
		public static float deltaTime { get; set; }
	}

	public static class Input
	{
		internal static HashSet<int> held = new HashSet<int>();
		static HashSet<int> pressed = new HashSet<int>();

		public static Vector3 mousePosition => new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);

		public static bool GetMouseButton(int button) => held.Contains(button);
		public static bool GetMouseButtonDown(int button) => pressed.Contains(button);

		/// <summary>The host's input: a mouse button held down, or let go.</summary>
		public static void Hold(int button, bool down)
		{
			if (!down) held.Remove(button);
			else if (held.Add(button)) pressed.Add(button);
		}

		/// <summary>The host's input: a click in this frame (pressed and let go).</summary>
		public static void Click(int button) => pressed.Add(button);

		/// <summary>Ends the frame's presses; held buttons stay held.</summary>
		public static void Clear()
		{
			pressed.Clear();
			cInput.pressed.Clear();
		}
	}

	public static class Application
	{
		public static string loadedLevelName { get; set; } = "";
		public static string persistentDataPath { get; set; }
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		/// <summary>The labels drawn in the last OnGUI pass.</summary>
		public static List<(Rect rect, string text, GUIStyle style)> labels = new List<(Rect, string, GUIStyle)>();

		public static void Label(Rect position, string text, GUIStyle style) => labels.Add((position, text, style));
	}

	public static class Debug
	{
		/// <summary>Every error and exception logged since the last reset.</summary>
		public static List<string> errors = new List<string>();

		public static void LogError(object message)
		{
			errors.Add(message.ToString());
			Console.Error.WriteLine(message);
		}

		public static void LogException(Exception e) => LogError(e);
	}
}
