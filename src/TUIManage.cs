using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The UI module on the UIRoot: finds the panels among its children, switches them by child name,
/// shows popups and the waiting overlay, and carries the server replies to the panels and the data.
/// </summary>
public class TUIManage : MonoBehaviour
{
	public static TUIManage m_instance;

	private Dictionary<System.Type, Component> m_panels = new Dictionary<System.Type, Component>();
	// Set once the center server accepted the login; the move to the game server waits for it.
	private bool m_centerLogin;
	// Set while the new game-server connection is opening; Update logs in once it is up.
	private bool m_userLogin;
	// The text of the last refused operation: the reason a refused login or register shows.
	private string m_lastFail = string.Empty;

	void Awake()
	{
		m_instance = this;
		SwitchPanel("StartMenu", true);
	}

	void Update()
	{
		GameClient client = GlobalManage.m_globaManage.GameClient;
		if (client == null)
			return;
		// Once logged in (and not while a new connection opens), a dropped socket starts the reconnect.
		if (!m_userLogin && DataEnvironment.m_instance.clientUptoDatetoPlay)
			client.CheckSocket();
		// The waiting overlay follows the client's wait window, with the last sent message (or the
		// reconnecting text) as its line.
		TShowWaitingPanel waiting = Panel<TShowWaitingPanel>();
		bool wait = client.DisplayWait();
		if (waiting.gameObject.activeSelf != wait)
			waiting.gameObject.SetActive(wait);
		if (wait)
			waiting.SetDes(GameConfig.lastSendMsgType);
		if (m_userLogin && !client.SocketFail()) {
			m_userLogin = false;
			client.Send(GameMessageFactory.Construct_USER_LOGIN_REQ(DataEnvironment.m_instance.userName, DataEnvironment.m_instance.userPwd, string.Empty, string.Empty), true);
		}
	}

	public T Panel<T>() where T : Component
	{
		Component panel;
		if (!m_panels.TryGetValue(typeof(T), out panel))
			m_panels[typeof(T)] = panel = GetComponentInChildren<T>(true);
		return (T)panel;
	}

	/// <summary>
	/// Showing a panel hides the other panels; the popup, the waiting overlay and the UI camera stay.
	/// </summary>
	public void SwitchPanel(string name, bool show)
	{
		Transform panel = transform.Find(name);
		if (show) {
			foreach (Transform child in transform) {
				if (child != panel && child.name != "Camera" && child.GetComponent<TPopPanel>() == null && child.GetComponent<TShowWaitingPanel>() == null)
					child.gameObject.SetActive(false);
			}
		}
		panel.gameObject.SetActive(show);
	}

	/// <summary>
	/// The main menu, with the start menu's gold and boost timers over it.
	/// </summary>
	public void ShowMainMenu()
	{
		SwitchPanel("MainMenu", true);
		GetStartMenu().gameObject.SetActive(true);
	}

	public bool IsPanelActive(string name)
	{
		return transform.Find(name).gameObject.activeSelf;
	}

	public TInGamePanel GetTInGamePanel() { return Panel<TInGamePanel>(); }
	public MainMenu GetMainPagePanel() { return Panel<MainMenu>(); }
	public ShopPanel GetShopPanel() { return Panel<ShopPanel>(); }
	public StartMenu GetStartMenu() { return Panel<StartMenu>(); }
	public KilledPanel GetKilledPanel() { return Panel<KilledPanel>(); }
	public TGameEndPanel GetGameEndPanel() { return Panel<TGameEndPanel>(); }
	public TSelectHeroPanel GetTSelectHeroPanel() { return Panel<TSelectHeroPanel>(); }

	public GameObject GetMainUICamera()
	{
		return transform.Find("Camera").gameObject;
	}

	public void CreateHeroHudInfo(PlayerRole hero, int hudType, bool self) { GetTInGamePanel().CreateHeroHudInfo(hero, hudType, self); }
	public void CreateMonsterHud(Monster monster, int hudType, bool self) { GetTInGamePanel().CreateMonsterHud(monster, hudType, self); }
	public void ShowHudInfo(LivingObject lo) { GetTInGamePanel().ShowHudInfo(lo); }
	public bool IsInCD(int skillIndex) { return GetTInGamePanel().IsInCD(skillIndex); }
	public void SetHudInfo(int index, int value) { GetTInGamePanel().SetHudInfo(index, value); }
	public void ShowSkillUpgrade(byte unallocatedSkillPoint) { GetTInGamePanel().ShowPoints(unallocatedSkillPoint); }

	public void ShowPopInfo(string desc, System.Action onOk = null, bool close = true)
	{
		TPopPanel pop = Panel<TPopPanel>();
		pop.gameObject.SetActive(true);
		pop.SetPopDesc(desc, close);
		pop.SetAction(onOk);
	}

	public void SetEquipmentCell(byte[] impactedCell, LoLEquipment[] equips)
	{
		for (int i = 0; i < impactedCell.Length; i++)
			SetEquipmentIcon(impactedCell[i], equips[i].m_icon.ToString(), equips[i].m_icon);
	}

	/// <summary>
	/// Cells beyond the equipment panel's slots are not shown.
	/// </summary>
	private void SetEquipmentIcon(int cell, string icon, int articleId)
	{
		EquipmentManage equipment = Panel<EquipmentManage>();
		if (cell < equipment.m_equipmentItems.Count)
			equipment.SetEquipmentItemIcon(cell, icon, articleId);
	}

	private static string IconOf(Item item)
	{
		Article article = DataEnvironment.m_instance.ArticleManage.GetItemByArticleId(item.ArticleId);
		return article == null ? "null" : article.Icon.ToString();
	}

	private static void SendLogin(string name, string pwd)
	{
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CLIENT_LOGIN_REQ(GameConfig.VERSION_CODE, name, pwd, GameConfig.USER_CHANNEL_OFFICIAL, GameConfig.GAMEID), true);
	}

	// The register panel's Start hides its tip, so the tip is set a frame after the panel opens.
	private IEnumerator ShowRegisterTip(string what, byte rescode)
	{
		string tip = m_lastFail != string.Empty ? m_lastFail : what + " (" + rescode + ")";
		m_lastFail = string.Empty;
		SwitchPanel("TRegisterPanel", true);
		yield return null;
		Panel<TRegisterPanel>().SetTip(tip);
	}

	#region server replies

	public void Handle_CLIENT_NOTICE_RES(byte rescode, string notice, string url)
	{
		if (rescode != 0) {
			ShowPopInfo(notice + "\n" + url);
			return;
		}
		if (notice != string.Empty)
			ShowPopInfo(notice);
		DataEnvironment.m_instance.clientUptoDatetoPlay = true;
		SendLogin(PlayerPrefs.GetString(GameConfig.PlayerUserName, string.Empty), PlayerPrefs.GetString(GameConfig.PlayerUserPassword, string.Empty));
	}

	public void Handle_CLIENT_REGISTER_RES(byte rescode, string name, string pwd)
	{
		if (rescode != 0) {
			StartCoroutine(ShowRegisterTip("注册失败", rescode));
			return;
		}
		PlayerPrefs.SetString(GameConfig.PlayerUserName, name);
		PlayerPrefs.SetString(GameConfig.PlayerUserPassword, pwd);
		SendLogin(name, pwd);
	}

	public void Handle_CLIENT_LOGIN_RES(byte rescode, string name, string pwd, sbyte[] adsSeq, int coin, long xptime, long lvtime, int channelId, bool newPassport, int userid)
	{
		m_centerLogin = rescode == 0;
		if (!m_centerLogin) {
			StartCoroutine(ShowRegisterTip("登录失败", rescode));
			return;
		}
		DataEnvironment env = DataEnvironment.m_instance;
		env.userName = name;
		env.userPwd = pwd;
		env.availAds = adsSeq;
		env.newPassport = newPassport;
		env.userID = userid.ToString();
		MyAnalystics.LogCustomID(env.userID);
		env.Summoner.GoldCoin = coin;
		env.Summoner.SetBoostTime(Summoner.BOOST_XP, xptime);
		env.Summoner.SetBoostTime(Summoner.BOOST_LV, lvtime);
		PlayerPrefs.SetString(GameConfig.PlayerUserName, name);
		PlayerPrefs.SetString(GameConfig.PlayerUserPassword, pwd);
	}

	/// <summary>
	/// After an accepted login the client leaves the center server for the first open game server.
	/// </summary>
	public void Handle_SERVER_LIST_RES(GameServerPojo[] servers)
	{
		DataEnvironment env = DataEnvironment.m_instance;
		env.serversMap = new Dictionary<short, GameServerPojo>();
		foreach (GameServerPojo s in servers)
			env.serversMap[s.getServerId()] = s;
		if (!m_centerLogin)
			return;
		m_centerLogin = false;
		GameServerPojo server = env.GetServer(-1);
		if (server == null) {
			ShowPopInfo("服务器繁忙，请稍后再试");
			return;
		}
		GlobalManage.m_globaManage.GameClient.ReleaseSocket();
		GlobalManage.m_globaManage.GameClient = GameClient.GetConnectedGameClientFromIP(server.getIP(), server.getPort());
		m_userLogin = true;
	}

	public void Handle_USER_LOGIN_RES(Career[] careers)
	{
		CareerManage.instance.Careers = careers;
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_GET_PLAYERS_REQ(), true);
	}

	public void Handle_GET_PLAYERS_RES(Summoner[] summoners)
	{
		if (summoners.Length > 0)
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_SELECT_PLAYER_REQ(summoners[0].LOLName, GameConfig.VERSION_CODE, string.Empty), true);
		else
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_QUERY_RANDNAME_REQ(0), true);
	}

	/// <summary>
	/// Asked for only when the account has no player: creates one with the name; the reply is the
	/// selected player (SELECT_PLAYER_RES).
	/// </summary>
	public void Handle_QUERY_RANDNAME_RES(string randname)
	{
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CREATE_PLAYER_REQ(randname, GameConfig.VERSION_CODE, string.Empty, false), true);
	}

	/// <summary>
	/// The summoner fields were filled on the receive thread; this finishes the login and shows the
	/// main menu. The server then sends the skill data, whose handling requests the main page.
	/// </summary>
	public void Handle_SELECT_PLAYER_RES(byte selectType, short[] availableHeros, short[] availableSkins)
	{
		Summoner s = DataEnvironment.m_instance.Summoner;
		s.AvailableHeros = availableHeros;
		s.AvailableSkins = availableSkins;
		GlobalManage.m_globaManage.GameClient.IsOnServer = true;
		ShowMainMenu();
		MainMenu mm = GetMainPagePanel();
		mm.ShowMatchCancel(false);
		mm.transform.Find(MainMenu.SUMMONER_INFO + "name").GetComponent<UILabel>().text = s.LOLName;
		mm.UpdateSummonLevelEXP(s.SummonerLevel, s.SummonerEXP, s.SummonerNextLevelEXP);
	}

	public void Handle_FREE_COIN_RES(sbyte coinType, sbyte rescode, int freeCoinRemainTime, int earn, int coin, string adsId)
	{
		if (rescode != 0)
			return;
		DataEnvironment.m_instance.Summoner.GoldCoin = coin;
		GetShopPanel().SetCoin();
		MyAnalystics.GoldCoinTrack("freecoin" + coinType, earn);
		ShowPopInfo("+" + earn);
	}

	public void Handle_SYSTEM_ALERT_REQ(string content)
	{
		ShowPopInfo(content);
	}

	public void Handle_FLOAT_NUMBER_NOTIFY_REQ(byte targetType, int targetId, short number, byte numberType, short skillID, int viewID)
	{
		GetTInGamePanel().ShowFloatNumber(targetType, targetId, number, numberType, skillID, viewID);
	}

	public void Handle_CONFIRM_WINDOW_REQ(int id, string descriptionInUUB, string[] options)
	{
		ShowPopInfo(descriptionInUUB);
	}

	public void Handle_MESSAGE_PUSH_REQ(ChatMessage msg, Item[] items)
	{
		ShowPopInfo(string.Format("[{0}] {1}: {2}", ChatUIManage.GetChannelName(msg.ChatChannel), msg.SenderName, msg.MessageText));
	}

	/// <summary>
	/// The new article joins the catalogue and its icon goes on the bag slots that hold it.
	/// </summary>
	public void Handle_QUERY_ARTICLE_RES(Article a)
	{
		DataEnvironment.m_instance.ArticleManage.AddArticle(a);
		ShowBagIcon(a);
	}

	private void ShowBagIcon(Article a)
	{
		foreach (PackgeItem slot in Panel<PackgeManage>().m_pageItemList) {
			if (slot.m_id == a.Id)
				slot.m_foregroundSprite.spriteName = a.Icon.ToString();
		}
	}

	public void Handle_QUERY_KNAPSACK_RES(byte knapsackType, Item[] items)
	{
		if (knapsackType != (byte)GameConfig.Knapsack_Type.KNAPSACK)
			return;
		ArticleManager articles = DataEnvironment.m_instance.ArticleManage;
		articles.SetItems(items);
		articles.ShowBag();
	}

	public void Handle_QUERY_EQUIPMENT_RES(Equipment e)
	{
		DataEnvironment.m_instance.ArticleManage.AddEquipment(e);
		ShowBagIcon(e);
	}

	public void Handle_QUERY_EQUIPMENT_TABLE_RES(int playerId, Item[] items)
	{
		for (int i = 0; i < items.Length; i++)
			SetEquipmentIcon(i, IconOf(items[i]), items[i].ArticleId);
	}

	public void Handle_EQUIPMENT_TABLE_NOTIFY_REQ(byte cellIndex, Item item)
	{
		SetEquipmentIcon(cellIndex, IconOf(item), item.ArticleId);
	}

	public void Handle_QUERY_ALL_EQUIPMENT_RES(LoLEquipment[] e)
	{
		DataEnvironment.m_instance.allEquipments = e;
	}

	public void Handle_OFF_LINE_RES(byte operation, string description)
	{
		GlobalManage.m_globaManage.GameClient.IsOnServer = false;
		SwitchPanel("StartMenu", true);
		ShowPopInfo(description);
	}

	public void Handle_OPERATION_FAIL_RES(string operation, string description)
	{
		m_lastFail = description == string.Empty ? operation : description;
		ShowPopInfo(m_lastFail);
	}

	public void Handle_BATTLEFIELD_APPLY_RES(string teamCodeStamp)
	{
		GetMainPagePanel().ShowMatchCancel(true);
		Panel<WaitPanel>().gameObject.SetActive(true);
	}

	public void Handle_BATTLEFIELD_CANCEL_RES()
	{
		GetMainPagePanel().ShowMatchCancel(false);
		Panel<WaitPanel>().gameObject.SetActive(false);
	}

	public void Handle_MAIN_PAGE_RES(HotNews[] news)
	{
		GetMainPagePanel().ResetMainmenu(news);
	}

	/// <summary>
	/// chooseTimeMs is the time left to choose, in milliseconds.
	/// </summary>
	public void Handle_START_CHOOSE_HERO_REQ(long chooseTimeMs, byte camp, byte campPos)
	{
		Summoner s = DataEnvironment.m_instance.Summoner;
		s.Camp = (sbyte)camp;
		s.campPos = campPos;
		GetMainPagePanel().ShowMatchCancel(false);
		SwitchPanel("TSelectHeroPanel", true);
		Panel<TSelectHeroPanel>().StartTenSecTimer((int)(chooseTimeMs / 1000));
	}

	public void Handle_SET_SKILL_LEVELS_REQ(byte unallocatedSkillPoint, byte[] skillLevels)
	{
		PlayControl control = DataEnvironment.m_instance.ControlPlayer;
		control.SkillLevels = skillLevels;
		control.UnallocatedSkillPoint = unallocatedSkillPoint;
	}

	public void Handle_LEVEL_UP_REQ(byte newLevel, byte unallocatedSkillPoint)
	{
		PlayControl control = DataEnvironment.m_instance.ControlPlayer;
		control.SetLevel(newLevel);
		control.UnallocatedSkillPoint = unallocatedSkillPoint;
	}

	public void Handle_READ_STH_START_REQ(int timeMs, string readWhat, byte lookFeel)
	{
		GetTInGamePanel().ShowProcessBar(timeMs, readWhat, lookFeel);
		DataEnvironment.m_instance.ControlPlayer.IsReadingSth = true;
	}

	public void Handle_READ_STH_STOP_REQ()
	{
		GetTInGamePanel().HideProcessBar();
		DataEnvironment.m_instance.ControlPlayer.IsReadingSth = false;
	}

	public void Handle_BATTLEFIELD_DOUBLE_REWARD_RES(string order, short[] values)
	{
		KevinShow kevin = GetGameEndPanel().m_KevinShow;
		kevin.sum = 0;
		foreach (short v in values)
			kevin.sum += v;
		kevin.kidValue = values;
	}

	#endregion
}
