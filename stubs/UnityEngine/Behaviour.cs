// Stand-in for the Unity engine (see README): Behaviour, a component that can be enabled and disabled (OnEnable/OnDisable on a MonoBehaviour).
namespace UnityEngine
{
	public partial class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb == null || m_destroyed) return;
				if (value) Engine.Activate(gameObject);
				else Engine.Disable(mb);
			}
		}
		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}
}
