// Stand-in for the Unity engine's Transform: parent and children, local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Transform, this class is not enumerable, so a foreach over a transform will
	/// not compile; children are reached only through GetChild and childCount.
	/// </summary>
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();

		internal Transform() { }

		// Setting the parent keeps the world position, rotation and scale, as in the engine.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				localScale = value is null ? s : Div(s, value.lossyScale);
			}
		}
		internal void SetParent(Transform p)
		{
			if (_parent is not null) _parent.children.Remove(this);
			_parent = p;
			if (p is not null) p.children.Add(this);
		}
		/// <summary>
		/// root is internal in this stub, while Unity's Transform.root is public.
		/// </summary>
		internal Transform root { get { return _parent is null ? this : _parent.root; } }

		public Vector3 position
		{
			get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		/// <summary>
		/// TransformPoint and InverseTransformPoint are internal in this stub, while Unity exposes
		/// both publicly.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = _parent is null ? p : _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRotation) * (v - localPosition), localScale);
		}
		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? a.x : a.x / b.x, b.y == 0 ? a.y : a.y / b.y, b.z == 0 ? a.z : a.z / b.z);
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation) { position += rotation * translation; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		// A name or a path of names ("a/b") below this transform.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next is null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
		public Transform GetChild(int index) { return children[index]; }
		public int GetChildCount() { return children.Count; }
		public int childCount { get { return children.Count; } }
	}
}
