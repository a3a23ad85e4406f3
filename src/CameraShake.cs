using System.Collections;
using UnityEngine;

/// <summary>
/// Shakes the main camera. The offset is put on after the camera follow (end of frame) and taken off before the next one,
/// so the follow never sees it.
/// </summary>
public class CameraShake : MonoBehaviour
{
	private static CameraShake s_instance;
	private Vector3 m_offset;

	/// <summary>
	/// The one on the main camera, added there when it has none.
	/// </summary>
	public static CameraShake Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = Camera.main.gameObject.AddComponent<CameraShake>();
			}
			return s_instance;
		}
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Shakes for info.duration seconds, info.strength units in the camera plane. The target (the controlled player) does not change it.
	/// </summary>
	public void ShakeCamera(ShakeInfo info, Transform target)
	{
		if (info == null)
		{
			return;
		}
		StopAllCoroutines();
		transform.position -= m_offset;
		m_offset = Vector3.zero;
		StartCoroutine(Shake(info.strength, info.duration));
	}

	IEnumerator Shake(float strength, float duration)
	{
		float end = Time.time + duration;
		while (Time.time < end)
		{
			yield return new WaitForEndOfFrame();
			Vector2 r = Random.insideUnitCircle * strength;
			m_offset = transform.right * r.x + transform.up * r.y;
			transform.position += m_offset;
			yield return null;
			transform.position -= m_offset;
			m_offset = Vector3.zero;
		}
	}
}
