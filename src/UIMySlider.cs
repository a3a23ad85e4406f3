/*
 * Keeps this UI element over a world transform, hiding itself and clearing the transform once it
 * is gone or inactive.
 */
using UnityEngine;

public class UIMySlider : MonoBehaviour {

	public Transform m_tag;
	void Update () {
		if (m_tag == null || !m_tag.gameObject.activeSelf) {
			m_tag = null;
			gameObject.SetActive(false);
		} else {
			SetPosition();
		}
		
	}

	void SetPosition(){
		// Projects the world point to the screen with the main camera, then back to world space
		// with the current UI camera.
		Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(m_tag.position));
		transform.position = worldPos;
	}

	public void SetTagTransform(Transform trans){
		m_tag = trans;
		SetPosition ();
	}
}
