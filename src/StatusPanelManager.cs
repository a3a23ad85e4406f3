/*
 * Shows time elapsed since the component was enabled as two-digit minutes and seconds, restarting
 * from zero on each enable and stopping updates on disable.
 */
using UnityEngine;

public class StatusPanelManager : MonoBehaviour
{

    public UILabel m_minuteLabel;
    public UILabel m_secondLabel;
    private float startTime;
    private bool m_isStart = false;

	void OnEnable(){
		m_isStart = true;
		startTime = Time.time;
	}

	void Update(){
		if (m_isStart) {
			float currentTime = Time.time;
			float timeInterval = currentTime - startTime;
			// minute stays fractional and is truncated on display; e.g. 754.3 seconds gives 12.57
			// minutes shown as 12 and 34.3 seconds shown as 34, while 65 seconds shows 01 and 05.
			float minute = timeInterval / 60;
			float second = timeInterval % 60;
			if (minute < 10) {
				m_minuteLabel.text = string.Format ("0{0}", (int)minute);
			} else {
				m_minuteLabel.text = string.Format ("{0}", (int)minute);
			}
			if (second < 10) {
				m_secondLabel.text = string.Format ("0{0}", (int)second);
			} else {
				m_secondLabel.text = string.Format ("{0}", (int)second);
			}
		}
	}

	void OnDisable(){
		m_isStart = false;
	}
}
