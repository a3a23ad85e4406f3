/*
 * Keeps this object at the target's position each frame while following is on, and raises
 * isTweenFinish once StartFollow's scale-up tween ends, which EnemyFinder waits for. SetTarget
 * must come before StartFollow, since Update reads the target.
 */
using UnityEngine;
using DG.Tweening;

public class FollowTarget : MonoBehaviour
{
	private Transform m_target;
	private bool m_isFollowingTarget;
	public bool isTweenFinish { get; set; }
	
	void Update ()
	{
		if (m_isFollowingTarget) {
			transform.position = m_target.transform.position;
		}
	}
	
	public void SetTarget (Transform target, float height = -1.47f)
	{
		m_target = target;
	}
	
	public void StartFollow (Vector3 scale)
	{
		m_isFollowingTarget = true;
		// isTweenFinish is cleared here and set when the 0.3 s scale-up completes.
		isTweenFinish = false;
		transform.DOScale (scale, 0.3f).SetEase (Ease.OutBack).OnComplete (() => {
			isTweenFinish = true;
		});
	}
	
	public void EndFollow ()
	{
		m_isFollowingTarget = false;
	}
}
