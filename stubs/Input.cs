// Stand-in for the Unity engine's input: a device model the host sets each frame (InputDevice), read through Input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class InputDevice
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static float scroll;
		public static Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
	}

	public static class Input
	{
		public static bool multiTouchEnabled;
		static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static bool button, lastButton, seen;
		static Vector3 mouse, lastMouse;
		static float scroll;
		static List<Touch> touches = new List<Touch>();
		static Dictionary<int, Vector2> lastTouches = new Dictionary<int, Vector2>();

		internal static void Reset()
		{
			multiTouchEnabled = button = lastButton = seen = false;
			keys.Clear(); lastKeys.Clear(); touches.Clear(); lastTouches.Clear();
			mouse = lastMouse = Vector3.zero; scroll = 0;
		}

		// Taken at the start of a frame: presses, releases and touch phases come from the previous frame's state.
		internal static void Snapshot()
		{
			lastKeys = keys; keys = new HashSet<KeyCode>(InputDevice.keys);
			lastButton = button; button = InputDevice.mouseButton;
			lastMouse = seen ? mouse : InputDevice.mousePosition; mouse = InputDevice.mousePosition; seen = true;
			scroll = InputDevice.scroll;
			Dictionary<int, Vector2> now = new Dictionary<int, Vector2>(InputDevice.touches);
			touches.Clear();
			foreach (int id in now.Keys.Union(lastTouches.Keys).OrderBy(i => i))
			{
				Vector2 p, last;
				bool down = now.TryGetValue(id, out p), was = lastTouches.TryGetValue(id, out last);
				touches.Add(new Touch { fingerId = id, position = down ? p : last,
					phase = !was ? TouchPhase.Began : !down ? TouchPhase.Ended : p == last ? TouchPhase.Stationary : TouchPhase.Moved });
			}
			lastTouches = now;
		}

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		/// <summary>
		/// These three give false for any button but 0; in Unity, buttons 1 and 2 report the right
		/// and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && Input.button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && Input.button && !lastButton; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !Input.button && lastButton; }
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }

		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				// Horizontal and Vertical jump straight to -1, 0 or 1 here, while Unity's default
				// axes ramp toward that value over several frames by their sensitivity and
				// gravity, as only GetAxisRaw does not.
				case "Horizontal": return Dir(KeyCode.RightArrow, KeyCode.D) - Dir(KeyCode.LeftArrow, KeyCode.A);
				case "Vertical": return Dir(KeyCode.UpArrow, KeyCode.W) - Dir(KeyCode.DownArrow, KeyCode.S);
				case "Mouse X": return (mouse.x - lastMouse.x) * 0.1f;
				case "Mouse Y": return (mouse.y - lastMouse.y) * 0.1f;
				case "Mouse ScrollWheel": return scroll;
			}
			throw new ArgumentException("Input Axis " + axisName + " is not setup.");
		}
		static float Dir(KeyCode a, KeyCode b) { return keys.Contains(a) || keys.Contains(b) ? 1 : 0; }
	}
}
