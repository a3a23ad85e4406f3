/*
 * A component whose only action sets m_clickType to 0 in Awake.
 */
using UnityEngine;

public class SelectGameObject : MonoBehaviour
{
    private int m_clickType = 1;

    private void Awake()
    {
        m_clickType = 0;
    }
    void Start()
    {
    
    }


    void Update()
    {
    }
}
