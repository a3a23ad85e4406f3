using UnityEngine;

/// <summary>
/// The start screen, shown until the login completes and then over the main menu: the gold, the two
/// boost timers, the way to the shop, the bag, the equipment, the tasks and the main menu. It loads the best score when it opens.
/// </summary>
public class StartMenu : MonoBehaviour
{
	/// <summary>
	/// Flag sprite name by nation code; 0 is no nation.
	/// </summary>
	public static readonly string[] nationABMap = { "UN", "CN", "US", "GB", "JP", "KR", "DE", "FR", "RU", "BR", "IN", "CA", "AU", "ES", "IT", "MX", "ID", "TR", "TH", "VN" };

	public UILabel m_LblCoin;
	public UILabel m_LblXpBoost;
	public UILabel m_LblLvBoost;
	public UIButton m_BtnShop;
	public UIButton m_BtnPlay;
	public UIButton m_BtnBag;
	public UIButton m_BtnEquipment;
	public UIButton m_BtnTask;

	void Awake()
	{
		DataEnvironment.m_instance.bestScore = PlayerPrefs.GetInt(GameConfig.PP_BEST, 0);
		DisplayBoostTimmer(false, false);
		UIEventListener.Get(m_BtnShop.gameObject).onClick = delegate(GameObject btn) {
			GlobalManage.m_globaManage.m_uiModule.SwitchPanel("ShopPanel", true);
		};
		UIEventListener.Get(m_BtnBag.gameObject).onClick = delegate(GameObject btn) {
			Open("PackgeManage");
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_QUERY_KNAPSACK_REQ((byte)GameConfig.Knapsack_Type.KNAPSACK, false), false);
		};
		UIEventListener.Get(m_BtnEquipment.gameObject).onClick = delegate(GameObject btn) {
			Open("EquipmentManage");
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_QUERY_EQUIPMENT_TABLE_REQ(DataEnvironment.m_instance.Summoner.SummonerID), false);
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_QUERY_ALL_EQUIPMENT_REQ(), false);
		};
		UIEventListener.Get(m_BtnTask.gameObject).onClick = delegate(GameObject btn) {
			Open("PersonTaskPanelManager");
		};
		// The main menu opens only once the client is logged in on a game server.
		UIEventListener.Get(m_BtnPlay.gameObject).onClick = delegate(GameObject btn) {
			if (GlobalManage.m_globaManage.GameClient.IsOnServer)
				GlobalManage.m_globaManage.m_uiModule.ShowMainMenu();
		};
	}

	/// <summary>
	/// The bag, equipment and task panels open beside the start menu, whose buttons lead on from them.
	/// </summary>
	void Open(string panel)
	{
		GlobalManage.m_globaManage.m_uiModule.SwitchPanel(panel, true);
		gameObject.SetActive(true);
	}

	public void DisplayBoostTimmer(bool xpOn, bool lvOn)
	{
		m_LblXpBoost.gameObject.SetActive(xpOn);
		m_LblLvBoost.gameObject.SetActive(lvOn);
	}

	void Update()
	{
		Summoner s = DataEnvironment.m_instance.Summoner;
		m_LblCoin.text = s.GoldCoin.ToString();
		// The timers hold milliseconds left; shown as h:m:s.
		if (m_LblXpBoost.gameObject.activeSelf)
			m_LblXpBoost.text = TimeHelp.longToStr((long)s.xpTime);
		if (m_LblLvBoost.gameObject.activeSelf)
			m_LblLvBoost.text = TimeHelp.longToStr((long)s.lvTime);
	}
}
