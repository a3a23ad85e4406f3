/*
 * Sets a description label and spins the wait icon about z at 180 degrees per second, accumulating
 * the angle each frame.
 */
using UnityEngine;

public class TShowWaitingPanel : MonoBehaviour
{
    public UILabel m_lblDes;
    public GameObject m_wait;
    

    private float degree = 0f;


    public void SetDes(string des)
    {
        m_lblDes.text = des;
    }
    

    void Update()
    {
        degree -= Time.deltaTime * 180f;
        m_wait.transform.localRotation = Quaternion.Euler(0f, 0, degree);
    }
}
