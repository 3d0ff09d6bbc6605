// Stand-in for the Unity engine's object model: Object (null rule, Destroy, Instantiate), GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool destroyed;
		string _name;
		public virtual string name { get { return _name; } set { _name = value; } }

		static bool Dead(Object o) { return o is null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0) { Engine.Destroy(obj, t); }
		public static void DontDestroyOnLoad(Object target)
		{
			// Any child marks its whole root hierarchy as kept here, and only a GameObject or
			// Component is accepted; Unity applies this only to a root object or a component on
			// one and warns for a child.
			GameObject g = target as GameObject ?? ((Component)target).gameObject;
			g.transform.root.gameObject.keep = true;
		}
		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }

		// Copies the whole hierarchy: new components get public and [SerializeField] fields; references into the
		// original hierarchy (also inside lists and arrays) are pointed at the copies.
		static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Dead(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> from = new List<Component>(), to = new List<Component>();
			GameObject root = Copy(src.transform, null, map, from, to);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = pos ?? src.transform.position;
			root.transform.localRotation = rot ?? src.transform.rotation;
			for (int i = 0; i < from.Count; i++) CopyFields(from[i], to[i], map);
			foreach (Component c in to) if (c is MonoBehaviour) Engine.Wake((MonoBehaviour)c);
			return (Object)map[original];
		}

		static GameObject Copy(Transform s, Transform parent, Dictionary<object, object> map, List<Component> from, List<Component> to)
		{
			GameObject g = new GameObject(s.gameObject.name);
			g.tag = s.gameObject.tag;
			Transform t = g.transform;
			t.SetParent(parent);
			t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
			map[s.gameObject] = g; map[s] = t;
			foreach (Component c in s.gameObject.comps)
				if (!(c is Transform)) { Component n = g.Add(c.GetType(), false); map[c] = n; from.Add(c); to.Add(n); }
			foreach (Transform child in s.children) Copy(child, t, map, from, to);
			return g;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly)
						f.SetValue(dst, Remap(f.GetValue(src), map));
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			if (v is Object) return map.TryGetValue(v, out m) ? m : v;
			if (v is Array)
			{
				Array a = (Array)((Array)v).Clone();
				for (int i = 0; i < a.Length; i++) a.SetValue(Remap(a.GetValue(i), map), i);
				return a;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in (IList)v) n.Add(Remap(x, map));
				return n;
			}
			// Any other reference, such as a dictionary or an instance of a plain class, is shared
			// by original and copy; Unity deep-copies a serializable class and leaves types it
			// does not serialize at their initial value.
			return v;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> comps = new List<Component>();
		internal bool prefab, keep;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			comps.Add(transform);
			Engine.objects.Add(this);
		}

		internal Component Add(Type type, bool wake)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is not null) { Engine.behaviours.Add(mb); if (wake) Engine.Wake(mb); }
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T), true); }
		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in comps) if (!c.destroyed && c is T) return (T)c;
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		// Calls the named method on every script of this object, by reflection, enabled or not.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			// Only whole names are compared; Unity's Find also reads a name with slashes as a path
			// through the hierarchy and skips inactive objects.
			foreach (GameObject g in Engine.sceneObjects) if (g.name == name) return g;
			return null;
		}
		/// <summary>
		/// Any tag is accepted here, giving null or an empty array when no object has it; Unity
		/// throws for a tag missing from its tag list.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Engine.sceneObjects) if (g.tag == tag) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.sceneObjects.FindAll(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool _enabled = true;
		// Turning a woken script on or off sends OnEnable or OnDisable.
		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb is not null && mb.awake && Engine.Live(mb)) Engine.Call(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started;
		public static void print(object message) { Debug.Log(message); }
		public void Invoke(string methodName, float time) { Engine.Later(this, methodName, time); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction { }
}
