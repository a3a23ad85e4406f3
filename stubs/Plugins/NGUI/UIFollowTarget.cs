// Stand-in for the NGUI plug-in (see README): UIFollowTarget, keeps a UI object over a world target through the game and UI cameras.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;
	int m_visible = -1;

	void LateUpdate()
	{
		if (target == null) return;
		if (gameCamera == null) gameCamera = Camera.main;
		if (uiCamera == null) uiCamera = UICamera.mainCamera;
		if (gameCamera == null || uiCamera == null) return;
		Vector3 pos = gameCamera.WorldToScreenPoint(target.position);
		bool visible = !disableIfInvisible || (pos.x > 0f && pos.x < Screen.width && pos.y > 0f && pos.y < Screen.height);
		if (m_visible != (visible ? 1 : 0))
		{
			m_visible = visible ? 1 : 0;
			for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).gameObject.SetActive(visible);
		}
		if (!visible) return;
		transform.position = uiCamera.ScreenToWorldPoint(pos);
		Vector3 lp = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.FloorToInt(lp.x), Mathf.FloorToInt(lp.y), 0f);
	}
}
