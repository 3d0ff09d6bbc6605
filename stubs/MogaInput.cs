// Stand-in for the game-controller plugin's MogaInput: the host sets the pad's state each frame, read by registered names.
using System.Collections.Generic;

namespace UnityEngine
{
	public class MogaInput : MonoBehaviour
	{
		public static bool connected;
		public static int supportedVersion;
		static Dictionary<string, int> _axisCodes = new Dictionary<string, int>(), _buttonCodes = new Dictionary<string, int>();
		static Dictionary<int, float> _axes = new Dictionary<int, float>();
		static HashSet<int> _buttons = new HashSet<int>(), _lastButtons = new HashSet<int>();

		// Called by the host once a frame, before Engine.Step().
		public static void SetFrame(Dictionary<int, float> axes, HashSet<int> buttons)
		{
			// Input comes only from SetFrame, not from a pad; a press stays "down" until the next
			// SetFrame call, so a host that skips calls stretches it.
			_lastButtons = _buttons;
			_axes = axes != null ? new Dictionary<int, float>(axes) : new Dictionary<int, float>();
			_buttons = buttons != null ? new HashSet<int>(buttons) : new HashSet<int>();
		}
		public static int GetControllerState() => connected ? 1 : 0;
		public static int GetControllerSupportedVersion() => supportedVersion;
		public static void RegisterInputAxis(string name, int code) { _axisCodes[name] = code; }
		public static void RegisterInputButton(string name, int code) { _buttonCodes[name] = code; }
		public static float GetAxis(string name)
		{
			int code; float v;
			return _axisCodes.TryGetValue(name, out code) && _axes.TryGetValue(code, out v) ? v : 0f;
		}
		public static bool GetButton(string name)
		{
			int code;
			return _buttonCodes.TryGetValue(name, out code) && _buttons.Contains(code);
		}
		public static bool GetButtonDown(string name)
		{
			int code;
			return _buttonCodes.TryGetValue(name, out code) && _buttons.Contains(code) && !_lastButtons.Contains(code);
		}
	}
}
