// Stand-in for the Unity engine (see README): Physics.Raycast against the world bounds of the enabled colliders on the live objects.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}

		// Nearest first.
		static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject root in PlayerHost.RootObjects())
				foreach (Collider c in root.GetComponentsInChildren<Collider>())
				{
					RaycastHit h;
					if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, maxDistance))
						hits.Add(h);
				}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
	}
}
