// Stand-in for the Unity engine (see README): Object, the base of every engine object: identity, Unity's null semantics, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int s_nextId;
		int m_instanceId = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public int GetInstanceID() { return m_instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A destroyed object compares equal to null and converts to false, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o)
		{
			if (o != null && !(o is Object)) return false;
			return this == (Object)o;
		}
		public override int GetHashCode() { return m_instanceId; }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null); }

		// Destroy takes effect at the end of the frame (or after t seconds); DestroyImmediate at once.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) Engine.s_pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
		}
		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		// Persistence belongs to the root, as Unity applies it to the whole hierarchy.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (!IsNull(go)) go.transform.root.gameObject.m_dontDestroy = true;
		}

		internal Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			o.m_instanceId = ++s_nextId;
			o.m_name = m_name + "(Clone)";
			return o;
		}
	}

	// Instantiate: a deep copy of the object, its children and their components' fields. References to objects
	// inside the copied hierarchy are remapped to the copies. The game's own classes copy what Unity serializes
	// (public or [SerializeField] fields of serializable types); the stand-ins' classes copy all their fields.
	// The copy of a prefab (an object with IsPrefabPart or IsPlaceholder, which the player builds inactive so that
	// it never runs itself) is active and wakes; any other copy keeps the original's active state.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (srcGo == null) return original.ShallowCopy();

			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			Engine.Suspend();
			GameObject copy;
			try
			{
				copy = CopyTree(srcGo, null, map, pairs);
				copy.name = srcGo.name + "(Clone)";
				copy.transform.position = position ?? srcGo.transform.position;
				copy.transform.rotation = rotation ?? srcGo.transform.rotation;
				foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
				Engine.Activate(copy);
			}
			finally { Engine.Resume(); }
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf || (parent == null && (src.IsPrefabPart || src.IsPlaceholder));
			go.tag = src.tag;
			go.layer = src.layer;
			go.IsPlaceholder = src.IsPlaceholder;
			go.IsPrefabPart = src.IsPrefabPart;
			Transform t = go.transform, st = src.transform;
			if (parent != null) t.SetParent(parent, false);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.m_components.ToArray())
			{
				if (c is Transform) continue;
				Component cc = go.AddComponentRaw(c.GetType());
				if (c is Behaviour) ((Behaviour)cc).m_enabled = ((Behaviour)c).m_enabled;
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in st.m_children.ToArray())
				CopyTree(child.gameObject, t, map, pairs);
			return go;
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static bool IsGameType(Type t) { return t.Assembly.GetName().Name == "Assembly-CSharp"; }

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
			{
				bool game = IsGameType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (game && (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || !IsSerializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return true;
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType || depth > 8) return v;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return a.Clone();
				Array b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (t.GetConstructor(Type.EmptyTypes) == null) return v;
			if (v is IDictionary)
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = CopyValue(e.Value, map, depth + 1);
				return d;
			}
			if (v is IList && t.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (t.IsSerializable && !(v is Delegate) && !t.IsGenericType)
			{
				object c = Activator.CreateInstance(t);
				CopyFields(v, c, map);
				return c;
			}
			return v;
		}
	}
}
