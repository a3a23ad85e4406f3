// Stand-in for the WeaponTrail plug-in (see README): the weapon trail renderer, a plain holder of its timing and of the
// trail points it samples from its transform (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

public class WeaponTrail : MonoBehaviour
{
	public float time = 2f;
	float m_desiredTime = 2f, m_transitionSpeed;
	readonly List<KeyValuePair<float, Vector3>> m_points = new List<KeyValuePair<float, Vector3>>();

	public void SetTime(float trailTime, float timeToTweenTo, float tweenSpeed)
	{
		time = trailTime;
		m_desiredTime = timeToTweenTo;
		m_transitionSpeed = tweenSpeed;
		if (time <= 0f) ClearTrail();
	}

	public void StartTrail(float timeToTweenTo, float fadeInTime)
	{
		m_desiredTime = timeToTweenTo;
		if (time != m_desiredTime && fadeInTime > 0f) m_transitionSpeed = Mathf.Abs(m_desiredTime - time) / fadeInTime;
		if (time <= 0f) time = 0.01f;
	}

	public void ClearTrail()
	{
		m_desiredTime = 0f;
		time = 0f;
		m_points.Clear();
	}

	public void Itterate(float itterateTime) { m_points.Insert(0, new KeyValuePair<float, Vector3>(itterateTime, transform.position)); }

	public void UpdateTrail(float currentTime, float deltaTime)
	{
		if (time != m_desiredTime) time = Mathf.MoveTowards(time, m_desiredTime, m_transitionSpeed * deltaTime);
		while (m_points.Count > 0 && currentTime > m_points[m_points.Count - 1].Key + time) m_points.RemoveAt(m_points.Count - 1);
	}
}
