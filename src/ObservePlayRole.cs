/*
 * Keeps a rotation speed and a last touch position, reset to (-1, -1, -1) on each enable.
 */
using UnityEngine;

public class ObservePlayRole : MonoBehaviour 
{
    private bool isDraw = false;
    private float m_rotationSpeed = 300f;

    private Vector3 m_lastTouchPosition = -Vector3.one;

    void OnEnable()
    {
        m_lastTouchPosition = -Vector3.one;
    }

}
