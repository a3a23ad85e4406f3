using UnityEngine;

/// <summary>
/// Registration panel; the tip stays hidden until SetTip is called.
/// </summary>
public class TRegisterPanel : MonoBehaviour
{
    public UIButton m_BtnRegister;
    public UILabel m_LblUserName;
    public UILabel m_LblPwd;
	public UILabel m_LblRegisterTip;

	void Start ()
	{
		Init ();
	}

	private void Init()
	{
		m_LblRegisterTip.gameObject.SetActive(false);
	}

	public void SetTip (string tip)
	{
		m_LblRegisterTip.gameObject.SetActive (true);
		m_LblRegisterTip.text = tip;
	}
}
