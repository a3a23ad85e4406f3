// Stand-in for the Unity engine (see README): ParticleSystem, a component that emits nothing.
namespace UnityEngine
{
	public partial class ParticleSystem : Component { }
}
