using UnityEngine;

/// <summary>
/// On a link effect: keeps the effect pointing at, and stretched to, the victim's connect point.
/// </summary>
public class ConnectPlayer : MonoBehaviour
{
	private Transform m_target;

	public void SetConnectTarget(Transform victimStartPoint)
	{
		m_target = victimStartPoint;
	}

	void LateUpdate()
	{
		if (m_target)
		{
			Vector3 d = m_target.position - transform.position;
			transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
			transform.localScale = new Vector3(new Vector2(d.x, d.y).magnitude, 1, 1);
		}
	}
}
