// Stand-in for the Unity engine (see README): Mesh (no geometry here: missing art) and MeshFilter, which holds one.
namespace UnityEngine
{
	public partial class Mesh : Object { }

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
