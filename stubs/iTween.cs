// Stand-in for the iTween tweening plugin: linear fade/move/scale tweens with delay, time and oncomplete.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// One component per tween, on the tweened object (so it ends when the object is destroyed).
	public class iTween : MonoBehaviour
	{
		/// <summary>
		/// Only five of iTween's tween kinds exist in this stub; calls such as MoveTo, ScaleTo or
		/// RotateTo have no counterpart.
		/// </summary>
		enum Kind { FadeFrom, FadeTo, MoveFrom, MoveBy, ScaleFrom }
		Kind _kind;
		Hashtable _args;
		float _delay, _time, _elapsed;
		bool _begun, _over;
		List<object> _els = new List<object>();
		List<float> _a0 = new List<float>(), _a1 = new List<float>();
		Vector3 _v0, _v1, _last;

		public static Hashtable Hash(params object[] args)
		{
			Hashtable h = new Hashtable();
			for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
			return h;
		}
		public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeFrom); }
		public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.FadeTo); }
		public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveFrom); }
		public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
		public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.ScaleFrom); }

		static void Launch(GameObject target, Hashtable args, Kind kind)
		{
			iTween t = target.AddComponent<iTween>();
			t._kind = kind; t._args = args;
			t._delay = t.Num("delay", 0); t._time = t.Num("time", 1);
			if (kind == Kind.FadeFrom || kind == Kind.MoveFrom || kind == Kind.ScaleFrom) { t.Begin(); t.Apply(0); }
		}

		float Num(string key, float def) => _args.ContainsKey(key) ? Convert.ToSingle(_args[key]) : def;
		/// <summary>
		/// Targets come only from the x, y and z keys; a position, amount or scale vector in the
		/// hash, which iTween accepts, is ignored.
		/// </summary>
		Vector3 Given(Vector3 v) => new Vector3(Num("x", v.x), Num("y", v.y), Num("z", v.z));

		// Records start and end values; From forms end at the present state, the others start there.
		void Begin()
		{
			_begun = true;
			Transform tr = transform;
			switch (_kind)
			{
				case Kind.FadeFrom: case Kind.FadeTo:
					Collect(tr);
					float given = Num("alpha", 0);
					foreach (object e in _els) { float a = GetColor(e).a; _a0.Add(_kind == Kind.FadeFrom ? given : a); _a1.Add(_kind == Kind.FadeFrom ? a : given); }
					break;
				case Kind.MoveFrom: _v1 = _last = tr.position; _v0 = Given(_v1); break;
				case Kind.MoveBy: _v0 = _last = Vector3.zero; _v1 = Given(_v0); break;
				case Kind.ScaleFrom: _v1 = tr.localScale; _v0 = Given(_v1); break;
			}
		}

		void Apply(float p)
		{
			Transform tr = transform;
			switch (_kind)
			{
				// moves apply as steps, so tweens on one object add up
				case Kind.MoveFrom: case Kind.MoveBy: Vector3 v = Vector3.Lerp(_v0, _v1, p); tr.position = tr.position + v - _last; _last = v; break;
				case Kind.ScaleFrom: tr.localScale = Vector3.Lerp(_v0, _v1, p); break;
				default:
					for (int i = 0; i < _els.Count; i++)
					{
						Object o = _els[i] as Object;
						if (!ReferenceEquals(o, null) && o == null) continue;
						Color c = GetColor(_els[i]); c.a = Mathf.Lerp(_a0[i], _a1[i], p); SetColor(_els[i], c);
					}
					break;
			}
		}

		void Update()
		{
			if (_over) return;
			_elapsed += Time.deltaTime;
			if (_elapsed < _delay) return;
			if (!_begun) Begin();
			float p = _time > 0 ? Mathf.Clamp01((_elapsed - _delay) / _time) : 1;
			Apply(p);
			if (p < 1) return;
			_over = true;
			// Only the oncomplete method name is used: oncompleteparams and oncompletetarget are
			// ignored, whereas iTween passes the parameter and can send the call to another
			// object.
			if (_args.ContainsKey("oncomplete")) gameObject.SendMessage((string)_args["oncomplete"]);
			Destroy(this);
		}

		void Collect(Transform t)
		{
			GUITexture gt = t.GetComponent<GUITexture>(); if (gt != null) _els.Add(gt);
			GUIText tx = t.GetComponent<GUIText>(); if (tx != null) _els.Add(tx);
			Renderer r = t.GetComponent<Renderer>(); if (r != null && r.material != null) _els.Add(r.material);
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i));
		}
		static Color GetColor(object e) => e is GUITexture ? ((GUITexture)e).color : e is GUIText ? ((GUIText)e).color : ((Material)e).color;
		static void SetColor(object e, Color c)
		{
			if (e is GUITexture) ((GUITexture)e).color = c;
			else if (e is GUIText) ((GUIText)e).color = c;
			else ((Material)e).color = c;
		}
	}
}
