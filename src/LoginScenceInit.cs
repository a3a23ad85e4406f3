/*
 * Runs each time the login scene loads. It sets sleep, frame rate and background options, creates
 * the persistent global, camera, UI root and WeChat callback objects, and picks the localization
 * language. Static flags make sure each persistent object is created only once per app run,
 * because DontDestroyOnLoad keeps the copies alive when the scene loads again. It also hands the
 * global object's WeChat plugin and the UI root's TUIManage to the shared managers.
 */
using UnityEngine;
using I2.Loc;
using BELRENEX;

public class LoginScenceInit : MonoBehaviour
{

	public GameObject m_GlobalManager;
	public GameObject m_UIManager;
    public GameObject m_MainCamerManager;
    public GameObject m_wechatCallBack;

    /// <summary>
    /// Static fields keep their values across scene loads, unlike the objects in the scene.
    /// </summary>
    private static bool Is_rootInit = false;
    private static bool Is_cameraInit = false;
    private static bool Is_WeChatInit = false;
	
    private static bool Is_globalInit = false;

    void Awake()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.targetFrameRate = 25;
        Application.runInBackground = true;

        if (!Is_globalInit)
	        {
	            GameObject global = GameObject.Instantiate(m_GlobalManager) as GameObject;
	            DontDestroyOnLoad(global);
	            Is_globalInit = true;
	            global.name = "Global";
	            DataEnvironment.m_instance.m_wechatloginshare = global.GetComponent<WeChatPluginScript>();
	        }
		if (!Is_cameraInit)
		{
			GameObject cameraMain = GameObject.Instantiate(m_MainCamerManager) as GameObject;
			DontDestroyOnLoad(cameraMain);
			Is_cameraInit = true;
			cameraMain.name = "Main Camera";

		}
	    if (!Is_rootInit)
	    {
            GameObject uiRoot = GameObject.Instantiate(m_UIManager) as GameObject;
	        DontDestroyOnLoad(uiRoot);
            
	        // Other code reaches the UI through m_uiModule, for example PlayControl.IsClickUI asks
	        // it for the UI camera, so the value has to be set here first.
	        GlobalManage.m_globaManage.m_uiModule = uiRoot.GetComponentInChildren<TUIManage>(); 
	        Is_rootInit = true;
			uiRoot.name = "UIRoot";

	    }
        if (!Is_WeChatInit)
        {
            GameObject wechatCallback = GameObject.Instantiate(m_wechatCallBack) as GameObject;
            DontDestroyOnLoad(wechatCallback);
            Is_WeChatInit = true;
            wechatCallback.name = "WeChatCallBack";
        }
        // Only simplified Chinese changes the language. Traditional Chinese, English and every
        // other system language all stay "English".
        string language = "English";

        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
                language = "Chinese (Simplified)";
                break;
            case SystemLanguage.ChineseTraditional:
                break;
            case SystemLanguage.English:
                break;
            default:
                language = "English";
                break;
        }
        LocalizationManager.CurrentLanguage = language ;
    }


}
