// Stand-in for the NGUI plug-in (see README): UIWidget, a plain widget holding its colour, alpha and size (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	int m_width = 100, m_height = 100;

	public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }
	public int width { get { return m_width; } set { m_width = Mathf.Max(2, value); } }
	public int height { get { return m_height; } set { m_height = Mathf.Max(2, value); } }

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
		Vector3 s = transform.localScale;
		transform.localScale = new Vector3(Mathf.Sign(s.x), Mathf.Sign(s.y), 1f);
	}
}
