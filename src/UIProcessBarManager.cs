/*
 * Shows a countdown bar: StartProcess activates a child bar, tweens its slider from 1 to 0 over
 * the given milliseconds, and Update counts down the seconds and tenths labels.
 */
using UnityEngine;

public class UIProcessBarManager : MonoBehaviour {
	public UILabel readWhat;
	public UILabel readSec;
	public UILabel readPointSec;
	
	bool m_isStart;
	
	float m_time = 0;
	
	float m_maxTime = 0;

	UISlider m_Slider;

	public delegate void SetProcessEvent(float currentProcess,float max);

	public event SetProcessEvent ProcessChangeEvent;

	public void StartProcess(int time, string what, byte look){
		// The bar is the child named by look, e.g. look 2 selects child 2.
		GameObject bar = transform.Find (look.ToString ()).gameObject;
		bar.SetActive (true);
		m_Slider = bar.GetComponent<UISlider> ();
		readWhat.text = what;
		m_Slider.value = 1;
		// Milliseconds become seconds, e.g. 3500 gives 3.5.
		m_time = m_maxTime = time / 1000f;
		DG.Tweening.DOTween.To ((() => {
			return m_Slider.value;}),
		                        (x => {
			m_Slider.value = x;}), 
		                        0, m_maxTime).SetEase (DG.Tweening.Ease.Linear).SetId("readsth");
	}
	
	public void EndProcess(){
		if (m_Slider) {
			// Completing the tween jumps the slider to 0 before the bar is hidden; nothing happens
			// if no bar was started.
			DG.Tweening.DOTween.Complete("readsth");
			m_Slider.gameObject.SetActive(false);
		}
	}
	
	void Update () {
		if (m_time > 0) {
			m_time -= Time.deltaTime;
			SetProcess(m_time, m_maxTime);
		}
	}

	void SetProcess(float currentProcess, float max){
		readSec.text = ((int)currentProcess).ToString ();
		// Tenths digit, e.g. 3.47 shows 3 and 4.
		readPointSec.text = ((int)((currentProcess-(int)currentProcess) * 10)).ToString ();
	}
}
