// Stand-in for the NGUI plug-in (see README): UICamera, the UI camera (a Camera on the same object) that NGUI events go through.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> s_list = new List<UICamera>();
	public static Camera currentCamera;

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in s_list) if (c != null && c.isActiveAndEnabled) return c.GetComponent<Camera>();
			return null;
		}
	}

	void OnEnable() { s_list.Add(this); if (currentCamera == null) currentCamera = GetComponent<Camera>(); }
	void OnDisable() { s_list.Remove(this); }
	void Update() { if (currentCamera == null) currentCamera = mainCamera; }
}
