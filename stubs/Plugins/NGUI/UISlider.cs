// Stand-in for the NGUI plug-in (see README): UISlider, holding its value clamped to 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	float m_value = 1f;
	public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}
