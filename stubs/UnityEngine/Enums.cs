// Stand-in for the Unity engine (see README): small shared types: SendMessageOptions, LayerMask.
namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public partial struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}
}
