using UnityEngine;

/// <summary>
/// A minimap marker: its local position is the target's world position times ratio (the map is centred on 0).
/// </summary>
public class TargetMove : MonoBehaviour
{
	public float ratio = 1f;
	private Transform m_target;

	public void SetTarget(Transform target)
	{
		m_target = target;
	}

	void Update()
	{
		if (m_target)
		{
			transform.localPosition = new Vector3(m_target.position.x, m_target.position.y, 0) * ratio;
		}
	}
}
