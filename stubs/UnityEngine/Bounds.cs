// Stand-in for the Unity engine (see README): Bounds, an axis-aligned box (centre and extents), with the ray test Physics uses.
using System;

namespace UnityEngine
{
	public partial struct Bounds
	{
		Vector3 m_center, m_extents;
		public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 min { get { return m_center - m_extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_center + m_extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 mn, Vector3 mx) { m_extents = (mx - mn) * 0.5f; m_center = mn + m_extents; }
		public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
		public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
		public void Expand(float amount) { m_extents += new Vector3(amount, amount, amount) * 0.5f; }
		public bool Contains(Vector3 p)
		{
			Vector3 a = min, b = max;
			return p.x >= a.x && p.x <= b.x && p.y >= a.y && p.y <= b.y && p.z >= a.z && p.z <= b.z;
		}
		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, dir = ray.direction, mn = min, mx = max;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dir[i]) < 1e-8f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) { distance = 0f; return false; }
				}
				else
				{
					float t1 = (mn[i] - o[i]) / dir[i], t2 = (mx[i] - o[i]) / dir[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				}
			}
			if (tmax < tmin || tmax < 0f) { distance = 0f; return false; }
			distance = tmin < 0f ? 0f : tmin;
			return true;
		}
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_center, m_extents); }
	}
}
