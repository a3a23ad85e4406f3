/*
 * Shows the whole seconds elapsed since the panel was last enabled, restarting from zero each
 * time.
 */
using UnityEngine;

public class WaitPanel : MonoBehaviour
{
    public UILabel m_lblCurrentTime;
    private float startTime;

	void Start ()
	{
	
	}
    void OnEnable()
    {
        m_lblCurrentTime.text = "00:00";
        startTime = Time.time;
    }
	void Update () 
	{
        m_lblCurrentTime.text = string.Format("{0}秒", (int)(Time.time - startTime));
	}
}
