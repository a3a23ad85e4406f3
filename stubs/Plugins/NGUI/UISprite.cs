// Stand-in for the NGUI plug-in (see README): UISprite, a widget holding its sprite name and fill amount (no atlas, nothing drawn).
using UnityEngine;

public class UISprite : UIWidget
{
	public string spriteName = "";
	float m_fill = 1f;

	public float fillAmount { get { return m_fill; } set { m_fill = Mathf.Clamp01(value); } }
}
