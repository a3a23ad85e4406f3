// Stand-in for the Unity engine (see README): Ray (origin and unit direction) and RaycastHit, the answer of Physics.Raycast.
namespace UnityEngine
{
	public partial struct Ray
	{
		Vector3 m_origin, m_direction;
		public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
		public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
		public override string ToString() { return string.Format("Origin: {0}, Dir: {1}", m_origin, m_direction); }
	}

	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
