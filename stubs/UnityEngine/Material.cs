// Stand-in for the Unity engine (see README): Material (a shader and its named properties, kept in dictionaries) and Shader (found by name).
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();

		public Shader shader;

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public bool HasProperty(string propertyName) { return m_colors.ContainsKey(propertyName) || m_floats.ContainsKey(propertyName); }
		public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return m_floats.TryGetValue(propertyName, out f) ? f : 0f; }
	}

	public partial class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		// No shader files exist here: each name asked for stands for one shared Shader object.
		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s)) { s = new Shader(); s.name = name; s_shaders[name] = s; }
			return s;
		}
	}
}
