// Stand-in for the Unity engine (see README): Transform: parent and children, Find (with the placeholder rule), local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }

	public partial class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		public bool hasChanged = true;

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return m_localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// World = the parents' transforms applied in turn (scale, then rotation, then translation).
		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = (m_parent == null ? p : m_parent.InverseTransformPoint(p)) - m_localPosition;
			return Divide(Quaternion.Inverse(m_localRotation) * v, m_localScale);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		static Vector3 Divide(Vector3 a, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : a.x / s.x, s.y == 0f ? 0f : a.y / s.y, s.z == 0f ? 0f : a.z / s.z);
		}

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
		}
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles, Space.Self); }
		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotation = m_localRotation * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			if (ReferenceEquals(newParent, m_parent)) return;
			for (Transform t = newParent; t != null; t = t.m_parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
			bool was = gameObject.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = newParent;
			if (newParent != null) newParent.m_children.Add(this);
			gameObject.m_dontDestroy = false;
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				localScale = newParent == null ? ws : Divide(ws, newParent.lossyScale);
			}
			hasChanged = true;
			Engine.OnActiveChanged(gameObject, was);
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
			return m_children[index];
		}
		/// <summary>
		/// This enumerates a snapshot, so children added or reparented inside a foreach don't
		/// change the loop, unlike Unity's enumerator, which reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// Find a child by name or by a '/' path. On a placeholder or a prefab's object, a path no object holds is made
		// of blank placeholder objects (the missing prefab content); elsewhere it is null, as in Unity.
		public Transform Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			Transform t = this;
			int i = 0;
			for (; i < parts.Length; i++)
			{
				Transform next = t.m_children.Find(c => c.name == parts[i] && !c.m_destroyed);
				if (next == null) break;
				t = next;
			}
			if (i == parts.Length) return t;
			if (!gameObject.IsPlaceholder && !gameObject.IsPrefabPart) return null;
			for (; i < parts.Length; i++)
			{
				GameObject go = new GameObject(parts[i]);
				go.IsPlaceholder = true;
				go.layer = t.gameObject.layer;
				go.transform.SetParent(t, false);
				t = go.transform;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }
	}

	public partial class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
