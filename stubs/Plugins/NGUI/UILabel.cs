// Stand-in for the NGUI plug-in (see README): UILabel, a widget holding its text and gradient colours (nothing is drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	string m_text = "";
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text { get { return m_text; } set { m_text = value ?? ""; } }
}
