// Stand-in for the Unity engine (see README): colliders, as world-space boxes that Physics.Raycast tests against.
using System;

namespace UnityEngine
{
	public partial class Collider : Component
	{
		bool m_enabled = true;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get; set; }

		// The shape's local centre and size; a bare Collider (a placeholder's) is a point at the object.
		protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		protected virtual Vector3 LocalSize { get { return Vector3.zero; } }

		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 s = t.lossyScale;
				Quaternion r = t.rotation;
				Vector3 e = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) * 0.5f;
				Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
				Vector3 we = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(t.position + r * Vector3.Scale(LocalCenter, s), we * 2f);
			}
		}

		/// <summary>
		/// The ray is tested against the shape's world-space axis-aligned bounding box, not the
		/// true box or capsule as in Unity, and the hit normal is the reversed ray direction, not
		/// the surface normal Unity reports.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!bounds.IntersectRay(ray, out d) || d > maxDistance) return false;
			hitInfo.collider = this; hitInfo.distance = d; hitInfo.point = ray.GetPoint(d); hitInfo.normal = -ray.direction;
			return true;
		}
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return size; } }
	}

	public partial class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize
		{
			get { Vector3 s = Vector3.one * (radius * 2f); s[direction] = Math.Max(height, radius * 2f); return s; }
		}
	}
}
