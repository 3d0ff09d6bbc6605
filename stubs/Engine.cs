// Stand-in for the Unity engine's player loop and host API: scenes, frame steps, messages, coroutines, Invoke, Destroy; Time, Application, Screen, Handheld, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine { public MonoBehaviour owner; public IEnumerator e; public object wait; public int frame; public double until; public Coroutine handle = new Coroutine(); }
		class Timer { public Object target; public string name; public double due; }

		const double Eps = 1e-6;
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static List<MonoBehaviour> building;
		static List<Routine> routines = new List<Routine>();
		static List<Timer> invokes = new List<Timer>(), dooms = new List<Timer>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool stepping;
		static string pendingLoad;
		internal static double time;
		public static bool running = true;

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray()) if (!g.destroyed && g.transform._parent is null) Kill(g);
			objects.Clear(); behaviours.Clear(); scenes.Clear(); routines.Clear(); invokes.Clear(); dooms.Clear();
			building = null; stepping = false; pendingLoad = null; running = true;
			time = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
			InputDevice.keys = new HashSet<KeyCode>(); InputDevice.mousePosition = Vector3.zero; InputDevice.mouseButton = false;
			InputDevice.scroll = 0; InputDevice.touches = new Dictionary<int, Vector2>();
			Input.Reset(); Physics.Reset();
			LightmapSettings.lightmaps = new LightmapData[0];
			Handheld.activityIndicator = false;
			Application.loadedLevelName = null;
		}

		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Transform c in go.transform.children) MakePrefab(c.gameObject);
			return go;
		}

		public static List<GameObject> sceneObjects { get { return objects.FindAll(Live); } }
		internal static bool Live(GameObject g) { return !g.destroyed && !g.prefab; }
		internal static bool Live(Component c) { return !c.destroyed && Live(c.go); }

		public static void Step()
		{
			stepping = true;
			try
			{
				// Each step advances a fixed 1/60 second times timeScale and runs FixedUpdate
				// once, whereas Unity measures real frame time and may run FixedUpdate zero or
				// several times per frame.
				double dt = Time.timeScale / 60.0;
				Time.deltaTime = (float)dt; time += dt; Time.frameCount++;
				Input.Snapshot();
				Each("FixedUpdate");
				Physics.Pass();
				foreach (MonoBehaviour mb in behaviours.ToArray())
					if (!mb.started && mb.awake && mb.enabled && Live(mb)) { mb.started = true; Call(mb, "Start"); }
				Each("Update");
				foreach (Timer t in invokes.ToArray())
					if (t.due <= time + Eps) { invokes.Remove(t); if (Live((MonoBehaviour)t.target)) Call((MonoBehaviour)t.target, t.name); }
				foreach (Routine r in routines.ToArray()) if (Ready(r)) Advance(r);
				Each("LateUpdate");
				foreach (Timer t in dooms.ToArray()) if (t.due <= time + Eps) { dooms.Remove(t); Kill(t.target); }
				objects.RemoveAll(g => g.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
			}
			finally { stepping = false; }
			if (pendingLoad != null) { string n = pendingLoad; pendingLoad = null; Load(n); }
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.started && mb.enabled && Live(mb)) Call(mb, message);
		}

		// Scripts made while a scene builder runs wake after it returns, others at once.
		internal static void Wake(MonoBehaviour mb)
		{
			if (building != null) building.Add(mb);
			else if (!mb.go.prefab) Awaken(mb);
		}
		static void Awaken(MonoBehaviour mb)
		{
			if (mb.awake || !Live(mb)) return;
			mb.awake = true;
			Call(mb, "Awake");
			if (mb.enabled && Live(mb)) Call(mb, "OnEnable");
		}

		internal static void Load(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build)) { Debug.Log("Level '" + name + "' could not be loaded"); return; }
			foreach (GameObject g in objects.ToArray())
				if (Live(g) && !g.keep && g.transform._parent is null) Kill(g);
			Application.loadedLevelName = name;
			building = new List<MonoBehaviour>();
			try { build(); }
			finally
			{
				List<MonoBehaviour> woken = building;
				building = null;
				foreach (MonoBehaviour mb in woken) Awaken(mb);
			}
		}
		internal static void LoadLevel(string name)
		{
			if (stepping) pendingLoad = name; else Load(name);
		}

		internal static void Quit()
		{
			if (!running) return;
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (mb.awake && Live(mb)) Call(mb, "OnApplicationQuit");
			running = false;
			PlayerPrefs.Save();
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj) dooms.Add(new Timer { target = obj, due = time + t });
		}
		static void Kill(Object o)
		{
			if (o.destroyed) return;
			GameObject g = o as GameObject;
			if (g is not null)
			{
				List<Component> all = new List<Component>();
				Collect(g.transform, all);
				foreach (Component c in all) if (c is MonoBehaviour && ((MonoBehaviour)c).awake && ((MonoBehaviour)c).enabled) Call((MonoBehaviour)c, "OnDisable");
				foreach (Component c in all) if (c is MonoBehaviour && ((MonoBehaviour)c).awake) Call((MonoBehaviour)c, "OnDestroy");
				foreach (Component c in all) { c.destroyed = true; c.go.destroyed = true; }
				g.transform.SetParent(null);
				return;
			}
			Component k = (Component)o;
			if (k is Transform) return;
			MonoBehaviour m = k as MonoBehaviour;
			if (m is not null && m.awake) { if (m.enabled) Call(m, "OnDisable"); Call(m, "OnDestroy"); }
			k.destroyed = true;
			k.go.comps.Remove(k);
		}
		static void Collect(Transform t, List<Component> all)
		{
			all.AddRange(t.gameObject.comps);
			foreach (Transform c in t.children) Collect(c, all);
		}

		internal static void Later(MonoBehaviour mb, string name, float delay)
		{
			invokes.Add(new Timer { target = mb, name = name, due = time + delay });
		}

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			Routine r = new Routine { owner = mb, e = e };
			routines.Add(r);
			Advance(r);
			return r.handle;
		}
		static bool Ready(Routine r)
		{
			if (!Live(r.owner)) { routines.Remove(r); return false; }
			if (Time.frameCount < r.frame) return false;
			if (r.wait is WaitForSeconds) return time + Eps >= r.until;
			if (r.wait is WWW) return ((WWW)r.wait).isDone;
			// Any other yielded value, including a Coroutine, resumes on the next frame here,
			// whereas Unity waits for a yielded coroutine to finish.
			return true;
		}
		static void Advance(Routine r)
		{
			bool more;
			try { more = r.e.MoveNext(); }
			catch (Exception ex) { Console.Error.WriteLine(ex); more = false; }
			if (!more) { routines.Remove(r); return; }
			r.wait = r.e.Current;
			r.frame = Time.frameCount + 1;
			if (r.wait is WaitForSeconds) r.until = time + ((WaitForSeconds)r.wait).seconds;
		}

		// Calls a script's method by name (private ones too, declared in its class or a base), like the engine's messages.
		internal static void Call(MonoBehaviour mb, string name, object arg = null)
		{
			Type type = mb.GetType();
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo x in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (x.Name == name && x.GetParameters().Length <= 1) { m = x; break; }
				methods[(type, name)] = m;
			}
			if (m == null) return;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) args = new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try
			{
				object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator) StartRoutine(mb, (IEnumerator)result);
			}
			catch (Exception ex) { Console.Error.WriteLine(ex); }
		}
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// These are writable fields in this stub so the host can set them; in Unity they are
		/// read-only properties.
		/// </summary>
		public static int width = 1280, height = 720;
		public static float dpi = 160;
	}

	public enum RuntimePlatform { LinuxPlayer = 13 }

	public static class Application
	{
		/// <summary>
		/// The platform is always LinuxPlayer here, whereas Unity reports the platform the game is
		/// actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		public static void Quit() { Engine.Quit(); }
	}

	public static class Handheld
	{
		public static bool activityIndicator;
		/// <summary>
		/// Only a flag is set here; no indicator is shown, unlike on a Unity handheld device.
		/// </summary>
		public static void StartActivityIndicator() { activityIndicator = true; }
		public static void StopActivityIndicator() { activityIndicator = false; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
