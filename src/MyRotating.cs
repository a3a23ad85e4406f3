/*
 * Spins the object about its local up axis by m_speed times deltaTime each frame.
 */
using UnityEngine;

public class MyRotating : MonoBehaviour
{
    // 转动速度 度/秒
    public float m_speed=100f;
    void Update()
    { 
        // 保证转动速度（跟fps无关）
        transform.Rotate(Vector3.up* m_speed*Time.deltaTime); 
    }
}
