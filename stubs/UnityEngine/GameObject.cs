// Stand-in for the Unity engine (see README): GameObject: name, tag, layer, active state, components (with the placeholder rule for missing prefab content), messages, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class GameObject : Object
	{
		internal static readonly List<GameObject> s_all = new List<GameObject>();   // live objects, in creation order

		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroy;   // on a root: survives scene loads
		internal bool m_isAsset;       // on a root: a prefab asset, outside the scene (never awakes, never updates)
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;
		// Placeholder rule (see README): a blank object standing in for missing prefab content, and objects the player built for a prefab.
		public bool IsPlaceholder;
		public bool IsPrefabPart;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			s_all.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_activeSelf || m_destroyed) return false;
				Transform p = m_transform.m_parent;
				return p == null ? !m_isAsset : p.gameObject.activeInHierarchy;
			}
		}
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			Engine.OnActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && FindComponent(req) == null) AddComponent(req);
			Component c = AddComponentRaw(type);
			if (c is MonoBehaviour) Engine.Activate(this);
			return c;
		}
		internal Component AddComponentRaw(Type type)
		{
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
				throw new ArgumentException("AddComponent: cannot add " + type);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is MonoBehaviour) Engine.s_behaviours.Add((MonoBehaviour)c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}

		// On a placeholder, asking for a component it lacks adds one (the prefab content it stands in for).
		Component PlaceholderAdd(Type type)
		{
			if (!IsPlaceholder || !typeof(Component).IsAssignableFrom(type)) return null;
			if (type.IsAbstract)
				type = type.Assembly.GetTypes().Where(x => type.IsAssignableFrom(x) && !x.IsAbstract).OrderBy(x => x.Name).FirstOrDefault();
			Component c = type == null ? null : AddComponent(type);
			// a sprite renderer of prefab content holds its (missing) art: a blank sprite named after its object
			if (c is SpriteRenderer) ((SpriteRenderer)c).sprite = new Sprite { name = name };
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		/// <summary>
		/// On an object marked IsPlaceholder a missing component is added on request through
		/// PlaceholderAdd, while Unity's GetComponent gives null and adds nothing.
		/// </summary>
		public Component GetComponent(Type type) { return FindComponent(type) ?? PlaceholderAdd(type); }
		public T[] GetComponents<T>() { return m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length > 0) return all[0];
			// With no match below it, a placeholder gets the component added to itself, while
			// Unity returns null here.
			return IsPlaceholder ? (T)(object)GetComponent(typeof(T)) : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_components)
				if (c is T && !c.m_destroyed) list.Add((T)(object)c);
			foreach (Transform child in go.m_transform.m_children)
				Collect(child.gameObject, includeInactive, list);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.FindComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		// SendMessage/BroadcastMessage: every component's method of that name (no parameter, or one taking the value).
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (Transform t in GetComponentsInChildren<Transform>())
				any |= t.gameObject.Deliver(methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(mb.GetType(), methodName, value != null ? 0 : 1);
				if (m == null) continue;
				any = true;
				Engine.Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			return any;
		}

		// Find: an active object by name, or by a path whose first part names a root.
		public static GameObject Find(string name)
		{
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			foreach (GameObject go in s_all.ToArray())
			{
				if (go.m_destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i > 0 && t.m_parent != null && t.m_parent.name == parts[i - 1]) { t = t.m_parent; i--; }
				if (i == 0 && (t.m_parent == null || !name.StartsWith("/"))) return go;
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			// A sphere, plane or quad gets a BoxCollider here, while Unity gives a sphere a
			// SphereCollider and a plane or quad a MeshCollider; cylinders and capsules get a
			// CapsuleCollider in both.
			if (type == PrimitiveType.Cylinder || type == PrimitiveType.Capsule) go.AddComponent<CapsuleCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}

	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
}
