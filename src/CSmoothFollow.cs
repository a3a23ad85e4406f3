using UnityEngine;

/// <summary>
/// On the main camera: in LateUpdate moves smoothly toward target + offset, then lets DiepMapManager move the map tiles to the view.
/// </summary>
public class CSmoothFollow : MonoBehaviour
{
	[System.NonSerialized]
	public Transform target;
	public float XOffset = 0f;
	public float YOffset = 0f;
	public float ZOffset = -10f;
	public float smooth = 8f;
	public float jumpSmooth = 2f;

	private float m_smooth;
	private DiepMapManager m_map;

	void Awake()
	{
		m_smooth = smooth;
		m_map = GetComponent<DiepMapManager>();
	}

	Vector3 Offset
	{
		get { return new Vector3(XOffset, YOffset, ZOffset); }
	}

	/// <summary>
	/// Follows target from now on, starting right over it.
	/// </summary>
	public void StartFollow()
	{
		m_smooth = smooth;
		if (target)
		{
			transform.position = target.position + Offset;
		}
	}

	/// <summary>
	/// Puts the camera over a position (replay start) and follows nothing until a target is given.
	/// </summary>
	public void ShootPosition(Vector3 position)
	{
		target = null;
		transform.position = position + Offset;
	}

	/// <summary>
	/// Follows another target, cutting to it at once.
	/// </summary>
	public void CutToTarget(Transform newTarget)
	{
		target = newTarget;
		StartFollow();
	}

	public void CleanGameData()
	{
		target = null;
		m_smooth = smooth;
	}

	/// <summary>
	/// While the followed object (ownerID) jumps or moves by a skill, the camera trails it more softly until it catches up.
	/// </summary>
	public void SetSmooth(int ownerID)
	{
		if (target && target.GetComponent<LivingObject>() && target.GetComponent<LivingObject>().Id == ownerID)
		{
			m_smooth = jumpSmooth;
		}
	}

	void LateUpdate()
	{
		if (target)
		{
			Vector3 wanted = target.position + Offset;
			transform.position = Vector3.Lerp(transform.position, wanted, Mathf.Min(1f, m_smooth * Time.deltaTime));
			if ((transform.position - wanted).sqrMagnitude < 0.0025f)
			{
				m_smooth = smooth;
			}
		}
		if (m_map)
		{
			m_map.MyUpdate();
		}
	}
}
