// Stand-in for the Unity engine (see README): Animator, a plain holder of the state the code plays and the speed it sets (no clips are played).
namespace UnityEngine
{
	public partial class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_normalizedTime;
		public float normalizedTime { get { return m_normalizedTime; } }
		public bool IsName(string name) { return m_name != null && (m_name == name || m_name.EndsWith("." + name)); }
	}

	public partial class Animator : Behaviour
	{
		string m_state;
		float m_stateTime;

		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;
		// The base layer, which every controller has; the code plays on layer 0.
		public int layerCount { get { return 1; } }

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; m_stateTime = normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { m_name = m_state, m_normalizedTime = m_stateTime };
		}
	}
}
