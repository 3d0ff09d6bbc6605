// Stand-in for the Unity engine's physics: colliders as world axis-aligned boxes, a once-a-frame overlap pass sending trigger and collision messages, raycasts; rigidbodies and wheels hold values and simulate nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }
		public Bounds bounds { get { return Box(transform, LocalCenter, LocalSize); } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t is not null; t = t._parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r is not null) return r; }
				return null;
			}
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Physics.Hit(this, ray.origin, ray.direction, distance, out hitInfo); }

		// World axis-aligned box around a local box (center, size) under the transform.
		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
				lo = Vector3.Min(lo, c); hi = Vector3.Max(hi, c);
			}
			return new Bounds((lo + hi) * 0.5f, hi - lo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	// A unit cube under its transform (scale it to size it).
	public class MeshCollider : Collider { }

	public struct WheelHit
	{
		public Vector3 point, normal;
		public float forwardSlip, sidewaysSlip;
	}

	// Takes no part in overlaps or raycasts; GetGroundHit answers the hit the host set.
	public class WheelCollider : Collider
	{
		public float rpm, steerAngle, motorTorque, brakeTorque;
		public WheelHit? groundHit;
		public bool GetGroundHit(out WheelHit hit)
		{
			hit = groundHit ?? default(WheelHit);
			return groundHit.HasValue;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Vector2 lightmapCoord;
	}

	public static class Physics
	{
		static Dictionary<(Collider, Collider), bool> touching = new Dictionary<(Collider, Collider), bool>();

		internal static void Reset() { touching.Clear(); }

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject g in Engine.sceneObjects)
				foreach (Component c in g.comps)
					if (c is Collider && !(c is WheelCollider) && ((Collider)c).enabled && !c.destroyed) list.Add((Collider)c);
			return list;
		}

		// Once a frame: Enter/Stay/Exit for every pair of overlapping boxes; triggers if either is one, else
		// collisions when at least one side has a rigidbody. Colliders of one rigidbody never meet.
		internal static void Pass()
		{
			List<Collider> cs = Colliders();
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					bool trigger = a.isTrigger || b.isTrigger;
					if ((ra is not null && ReferenceEquals(ra, rb)) || (!trigger && ra is null && rb is null) || !a.bounds.Intersects(b.bounds)) continue;
					now[(a, b)] = trigger;
					Notify(a, b, trigger, touching.ContainsKey((a, b)) ? "Stay" : "Enter");
				}
			foreach (KeyValuePair<(Collider, Collider), bool> p in touching)
				if (!now.ContainsKey(p.Key) && cs.Contains(p.Key.Item1) && cs.Contains(p.Key.Item2)) Notify(p.Key.Item1, p.Key.Item2, p.Value, "Exit");
			touching = now;
		}

		static void Notify(Collider a, Collider b, bool trigger, string phase)
		{
			if (trigger) { Send(a, "OnTrigger" + phase, b); Send(b, "OnTrigger" + phase, a); }
			else { Send(a, "OnCollision" + phase, Hit(a, b)); Send(b, "OnCollision" + phase, Hit(b, a)); }
		}
		static void Send(Collider c, string message, object arg)
		{
			c.gameObject.SendMessage(message, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r is not null && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, arg);
		}

		// The collision as `me` sees it: one contact in the middle of the overlap.
		static Collision Hit(Collider me, Collider other)
		{
			Bounds x = me.bounds, y = other.bounds;
			Vector3 lo = Vector3.Max(x.min, y.min), hi = Vector3.Min(x.max, y.max);
			Rigidbody rm = me.attachedRigidbody, ro = other.attachedRigidbody;
			return new Collision
			{
				relativeVelocity = (rm is null ? Vector3.zero : rm.velocity) - (ro is null ? Vector3.zero : ro.velocity),
				contacts = new[] { new ContactPoint { point = (lo + hi) * 0.5f, thisCollider = me, otherCollider = other } }
			};
		}

		// Everything sits on the default layer (bit 0 of the mask).
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			if ((layerMask & 1) == 0) return false;
			bool any = false;
			RaycastHit h;
			foreach (Collider c in Colliders())
				if (Hit(c, origin, direction, maxDistance, out h) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
			return any;
		}

		// Slab test against the collider's box; a ray starting inside the box does not hit it.
		internal static bool Hit(Collider c, Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			Vector3 d = direction.normalized;
			Bounds b = c.bounds;
			Vector3 mn = b.min, mx = b.max;
			float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z }, lo = { mn.x, mn.y, mn.z }, hi = { mx.x, mx.y, mx.z };
			float enter = float.NegativeInfinity, exit = maxDistance;
			int axis = -1;
			for (int k = 0; k < 3; k++)
			{
				if (Math.Abs(dir[k]) < 1e-9f) { if (o[k] < lo[k] || o[k] > hi[k]) return false; continue; }
				float t0 = (lo[k] - o[k]) / dir[k], t1 = (hi[k] - o[k]) / dir[k];
				if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
				if (t0 > enter) { enter = t0; axis = k; }
				if (t1 < exit) exit = t1;
				if (enter > exit) return false;
			}
			if (axis < 0 || enter < 0) return false;
			Vector3 p = origin + d * enter;
			hit = new RaycastHit { point = p, distance = enter, collider = c,
				lightmapCoord = new Vector2(mx.x > mn.x ? (p.x - mn.x) / (mx.x - mn.x) : 0, mx.z > mn.z ? (p.z - mn.z) / (mx.z - mn.z) : 0) };
			return true;
		}
	}
}
