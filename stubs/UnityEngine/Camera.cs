// Stand-in for the Unity engine (see README): Camera, its settings and the world/viewport/screen maths (orthographic or perspective) from its transform and Screen's size.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public partial class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);

		public static Camera main
		{
			get
			{
				foreach (Camera c in allCameras)
					if (c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach (GameObject root in PlayerHost.RootObjects())
					foreach (Camera c in root.GetComponentsInChildren<Camera>())
						if (c.enabled) list.Add(c);
				return list.ToArray();
			}
		}

		/// <summary>
		/// pixelWidth and pixelHeight are floats here (screen size times the viewport rect), while
		/// in Unity they are ints.
		/// </summary>
		public float pixelWidth { get { return Screen.width * rect.width; } }
		public float pixelHeight { get { return Screen.height * rect.height; } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		// Camera space: x right, y up, z forward along the camera's look direction.
		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }
		Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = ToLocal(position);
			float h = HalfHeightAt(p.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, p.z);
			return new Vector3(0.5f + p.x / (2f * h * aspect), 0.5f + p.y / (2f * h), p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeightAt(position.z);
			return ToWorld(new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z));
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(Screen.width * rect.x + v.x * pixelWidth, Screen.height * rect.y + v.y * pixelHeight, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			return new Vector3(pixelWidth > 0f ? (s.x - Screen.width * rect.x) / pixelWidth : 0f, pixelHeight > 0f ? (s.y - Screen.height * rect.y) / pixelHeight : 0f, s.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, dir);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
