// Stand-in for the Unity engine (see README): Resources.Load (a file under Assets/Resources/ is a TextAsset; any other asset a blank placeholder) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> s_placeholders = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		// The file Assets/Resources/<path>.<any extension> as a TextAsset; missing art as a blank placeholder of the
		// type asked for (for a GameObject, or an untyped load, a placeholder prefab), the same one on each load.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				byte[] bytes = File.ReadAllBytes(file);
				return new TextAsset(Path.GetFileNameWithoutExtension(file), bytes);
			}
			if (systemTypeInstance == typeof(TextAsset)) return null;
			Type type = systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance;
			string key = type.FullName + ":" + path;
			Object o;
			if (s_placeholders.TryGetValue(key, out o) && o != null) return o;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(GameObject))
			{
				GameObject go = new GameObject(name);
				go.m_isAsset = true;
				go.IsPlaceholder = true;
				o = go;
			}
			else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
			else { o = (Object)Activator.CreateInstance(type, true); o.name = name; }
			return s_placeholders[key] = o;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(Application.dataPath + "/Resources", path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem && !f.EndsWith(".meta"))
				.OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(null, true); }
	}

	public partial class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset() : this("", new byte[0]) { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }
	}
}
