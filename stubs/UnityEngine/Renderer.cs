// Stand-in for the Unity engine (see README): renderers, plain holders of the materials, meshes, bones and sprites the code sets (nothing is drawn).
namespace UnityEngine
{
	public partial class Renderer : Component
	{
		Material[] m_shared = new Material[] { new Material((Shader)null) };
		bool m_instanced;
		bool m_enabled = true;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_shared.Length > 0 ? m_shared[0] : null; }
			set { m_shared = new Material[] { value }; m_instanced = false; }
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_shared.Clone(); }
			set { m_shared = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; }
		}
		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material
		{
			get { MakeOwn(); return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get { MakeOwn(); return sharedMaterials; }
			set { sharedMaterials = value; }
		}
		void MakeOwn()
		{
			if (m_instanced) return;
			for (int i = 0; i < m_shared.Length; i++)
				if (m_shared[i] != null) m_shared[i] = new Material(m_shared[i]);
			m_instanced = true;
		}
	}

	public partial class MeshRenderer : Renderer { }

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public Mesh sharedMesh;
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}
