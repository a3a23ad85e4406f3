/*
 * Registration panel: Start hides the tip and makes the register button send a client register
 * request with the version code, entered user name and password, official channel and game id.
 * SetTip reveals the tip with a message.
 */
using UnityEngine;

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
		UIEventListener.Get(m_BtnRegister.gameObject).onClick = delegate(GameObject btn) { GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CLIENT_REGISTER_REQ(GameConfig.VERSION_CODE, m_LblUserName.text, m_LblPwd.text, GameConfig.USER_CHANNEL_OFFICIAL, GameConfig.GAMEID), true); };
	}

	public void SetTip (string tip)
	{
		m_LblRegisterTip.gameObject.SetActive (true);
		m_LblRegisterTip.text = tip;
	}
}
