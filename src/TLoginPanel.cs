/*
 * Login panel marked obsolete in favour of startmenu. On Start it hides the register tip, gives
 * the register button an empty click handler, fills the user name and password labels from
 * PlayerPrefs when those keys exist, and shows the persistent data path; SetTip reveals the tip
 * with a message.
 */
using System;
using UnityEngine;

[Obsolete("use startmenu")]
public class TLoginPanel : MonoBehaviour
{
    public UIButton m_BtnLogin;
    public UIButton m_BtnRegister;
    public UILabel m_LblUserName;
    public UILabel m_LblPwd;
    public UILabel m_perPath;
    public UILabel m_LblRegisterTip;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        m_LblRegisterTip.gameObject.SetActive(false);

        UIEventListener.Get(m_BtnRegister.gameObject).onClick =
            delegate(GameObject x)
            {
            };

        if (PlayerPrefs.HasKey("UserName"))
            m_LblUserName.text = PlayerPrefs.GetString("UserName");
        if (PlayerPrefs.HasKey("UserPassword"))
            m_LblPwd.text = PlayerPrefs.GetString("UserPassword");
        m_perPath.text = Application.persistentDataPath;
    }

    public void SetTip(string tip)
    {
        m_LblRegisterTip.gameObject.SetActive(true);
        m_LblRegisterTip.text = tip;
    }
}
