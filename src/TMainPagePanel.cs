/*
 * Main page panel that on Start instantiates a background from m_BG_prefab and assigns click
 * handlers to three buttons, with empty bodies for config and close.
 */
using UnityEngine;

public class TMainPagePanel : MonoBehaviour {
    public UIButton m_BtnLoadGame;
    public UIButton m_BtnConfig;
    public UIButton m_BtnClose;
    public UIButton m_BtnTalk;
    public UIButton m_BtnFriend;
    public GameObject m_BG_prefab;
    private GameObject m_bg;

    void Start()
    {
        Init();
    }

    void Init()
    {        
        UIEventListener.Get(m_BtnLoadGame.gameObject).onClick =
            delegate(GameObject x)
            {
                // Destroys the background instance made in Init, not the prefab.
                Destroy(m_bg);
            };
        UIEventListener.Get(m_BtnConfig.gameObject).onClick =
            delegate(GameObject x)
            {

            };
        UIEventListener.Get(m_BtnClose.gameObject).onClick =
            delegate(GameObject x)
            {

            };

        m_bg = GameObject.Instantiate(m_BG_prefab) as GameObject;
    }
}
