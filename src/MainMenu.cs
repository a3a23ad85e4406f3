/*
 * Drives the main menu UI: the summoner panel, game mode requests, news items with replay
 * playback, and the hero store. Clicking the store button hides the main view, shows the store and
 * renders the hero heads. Picking a head shows that hero's model on a stage, fills its info and
 * skill icons, and requests skill data if it is missing. heroId, currentSelectedHero and
 * currentSelectedSkill hold the store selection across renders. Back2MM and OnDisable return the
 * model to the pool and destroy the stage and heads, so the next initial render rebuilds them.
 */
using UnityEngine;
using System.Text;

public class MainMenu : MonoBehaviour {
	public const string MENU_ZONE_MM = "menuZone/MM/";
	public const string MENU_ZONE_STORE = "menuZone/store/";
	/// <summary>
	/// The two values mm_view takes, set by ShowMM and ShowHeroStore.
	/// </summary>
	public const byte MM_VIEW_MM = 0;

	public const byte MM_VIEW_HERO_STORE = 1;

	public const string SUMMONER_INFO = "MM/infoPanel/info/summoner/";

	public const string STORE_HERO_SCROLL = "store/heroStore/heroZone/scroll/";
	public const string STORE_HERO_INFO = "store/heroStore/infoZone/";
	public const string STORE_HERO_NAME = "store/heroStore/nameZone/";

	public const int HERO_STORE_SHOP_ID = 10;

	/// <summary>
	/// Built once from server address constants; PlayReplay appends the query string.
	/// </summary>
	public static readonly string replayURL = "http://" + GameClient.REPLAY_SERVER_ADDRESS + ":8080/gameserver/replay";
	public static readonly string mmURL = "http://" + GameClient.NEWS_SERVER_ADDRESS + ":8080/gameserver/mm";
	public int mm_view { get; private set;}
	public UIButton m_BtnCancel;
	public UISprite m_Cancel;

	/// <summary>
	/// The store panel shown by the last initial render; hidden before a new one is shown.
	/// </summary>
	private Transform currentMMPart;
	/// <summary>
	/// Set by SelectGameMap; the PVP and PVE requests parse its name as the map id byte, so a map
	/// must be picked before they are sent.
	/// </summary>
	private GameObject selectedGameMap;
	public GameObject heroHeadPrefab;
	public GameObject heroStage;
	private Transform currentSelectedHero;
	private Transform currentSelectedSkill;

	/// <summary>
	/// Instance of heroStage made on each initial render and destroyed by DestroyStage.
	/// </summary>
	private GameObject stage;
	private GameObject hero;
	/// <summary>
	/// Index into CareerManage's careers and also the name of the matching head; starts at 0 and
	/// survives re-renders, so RenderHeroStore reselects the same hero.
	/// </summary>
	private int heroId;

	/// <summary>
	/// Menu button whose sprite name starts with "1" (selected); SelectMenuButton swaps it back to
	/// "0" when another is chosen.
	/// </summary>
	private Transform currentSelectedButton;
	public GameObject mmnews;

	public HotNews[] currentNews;

	/// <summary>
	/// The one play panel ShowPlay keeps open; opening another closes this one.
	/// </summary>
	private GameObject onPlay;
	/// <summary>
	/// Kept so PlayReplay can remove its earlier handler from LoadFinishEvent.
	/// </summary>
	private System.Action m_replayLoaded;
	// Use this for initialization
	void Start () {
		Init();
		currentSelectedButton = transform.Find("menuZone/MM/home");
		// Without a DataEnvironment instance the summoner labels keep their current text.
		if(DataEnvironment.m_instance != null) {
			Summoner s = DataEnvironment.m_instance.Summoner;
			transform.Find( SUMMONER_INFO+"name")
				.GetComponent<UILabel>().text = s.LOLName;
			UpdateSummonLevelEXP(s.SummonerLevel,s.SummonerEXP,s.SummonerNextLevelEXP);
		}
	}

	public void UpdateSummonLevelEXP(short summonLevel, int summonEXP, int summonNextEXP)
	{
		transform.Find( SUMMONER_INFO+"expBar/level")
			.GetComponent<UILabel>().text = summonLevel.ToString();
		
		transform.Find( SUMMONER_INFO+"expBar/exp")
			.GetComponent<UISprite>().SetDimensions( Mathf.Max(30, (int)((float)summonEXP / summonNextEXP * 235)) ,30);
	}

	private void Init(){
		UIEventListener.VoidDelegate cancel = delegate(GameObject btn) {
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BATTLEFIELD_CANCEL_REQ(),false);
			return;
		};
		UIEventListener.Get(m_BtnCancel.gameObject).onClick = cancel;

		GameObject heroStoreBtn = transform.Find("menuZone/MM/store").gameObject;
		// ShowMM(false) runs before ShowHeroStore(true) because ShowMM always sets mm_view to the
		// main view; this order leaves it at the store view.
		UIEventListener.VoidDelegate heroStoreClick = delegate(GameObject btn) {
			ShowMM(false);
			ShowHeroStore(true);
			SelectMenuButton(transform.Find("menuZone/store/hero"));
			RenderHeroStore(true);
		};
		UIEventListener.Get(heroStoreBtn).onClick = heroStoreClick;
	}

	private void ShowMM(bool show){
		transform.Find(MENU_ZONE_MM).gameObject.SetActive(show);
		transform.Find("MM").gameObject.SetActive(show);
		// Unity's bool conversion is false for null and for destroyed objects, so a stale onPlay
		// is skipped.
		if(!show && onPlay){
			onPlay.SetActive(false);
		}
		// Sets the view to main even when hiding; ShowHeroStore sets it only when showing the store,
		// so a store hidden after the main view is shown leaves the main view.
		mm_view = MM_VIEW_MM;
	}

	private void ShowHeroStore(bool show){
		transform.Find(MENU_ZONE_STORE).gameObject.SetActive(show);
		transform.Find("store").gameObject.SetActive(show);

		if(show) mm_view = MM_VIEW_HERO_STORE;
	}

	public void ShowMatchCancel(bool show){
		m_Cancel.gameObject.SetActive(show);
		transform.Find("menuZone/MM/true/title").gameObject.SetActive(!show);
	}


	private void InfoPanDragging(){
		// The mask alpha follows the info panel's y position over a 360-unit range: y 180 gives
		// 0.5 in both branches. While dragging, Lerp clamps it to 0..1 (y 400 gives 1); otherwise
		// the raw ratio is used (y 400 gives about 1.11) and written only when it changed.
		if(transform.Find("MM").gameObject.activeInHierarchy)
		if(transform.Find("MM/infoPanel").GetComponent<UIScrollView>().isDragging){
			float alpha = Mathf.Lerp (0,1, transform.Find("MM/infoPanel").localPosition.y / (735 -375));
			transform.Find("MM/mask").GetComponent<UISprite>().alpha = alpha;
		}
		else{
			float alpha = transform.Find("MM/infoPanel").localPosition.y / (735-375);
			if(transform.Find("MM/mask").GetComponent<UISprite>().alpha!=alpha){
				transform.Find("MM/mask").GetComponent<UISprite>().alpha = alpha;
			}
		}
	}

	public void ShowGameModeWindow(GameObject button){
		bool showRuleAndMap = button!=null && bool.Parse(button.name);
		// Clears the current map highlight and selection, so each Send_* call needs a new map pick
		// before the next PVP or PVE request.
		if(selectedGameMap!=null){
			ShowContent(selectedGameMap.transform.Find("imgBG").gameObject, false);
			selectedGameMap = null;
		}
	}

	/// <summary>
	/// Toggles each direct child, not the object itself, so the highlight frame stays active while
	/// its contents show or hide.
	/// </summary>
	public static void ShowContent(GameObject button, bool show = true){
		for(int index=0; index<button.transform.childCount; index++)
		{
			button.transform.GetChild(index).gameObject.SetActive(show);
		}
	}

	public void SelectGameMap(GameObject button){
		// Only one map is highlighted at a time; the earlier one is switched off first.
		if(selectedGameMap!=null){
			ShowContent(selectedGameMap.transform.Find("imgBG").gameObject, false);
		}
		ShowContent(button.transform.Find("imgBG").gameObject, true);
		selectedGameMap = button;
	}

	public void Send_PVP_Msg(){
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BATTLEFIELD_APPLY_REQ(0, byte.Parse(selectedGameMap.name),""),true);
		GlobalManage.m_globaManage.m_CurrentGameMode = 0;
		ShowGameModeWindow(null);
	}
	public void Send_PVE_Msg(){
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BATTLEFIELD_APPLY_REQ(1, byte.Parse(selectedGameMap.name),""),true);
		GlobalManage.m_globaManage.m_CurrentGameMode = 1;
		ShowGameModeWindow(null);
	}
	public void Send_Diep_Msg(){
		// Mode 10 sends map 0 and does not read selectedGameMap, so it works with no map picked.
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BATTLEFIELD_APPLY_REQ(10, 0,""),true);
		GlobalManage.m_globaManage.m_CurrentGameMode = 10;
		ShowGameModeWindow(null);
	}


	/// <summary>
	/// When isInitRender is true, heads are created from the prefab; when it is false, existing
	/// heads are found by their index names and only their badges are refreshed. Both paths end by
	/// reselecting heroId.
	/// </summary>
	public void RenderHeroStore(bool isInitRender){
		UIWidget heroTable=transform.Find(STORE_HERO_SCROLL+"heads/").GetComponent<UIWidget>();
		int x = 20;
		int y = -20;
		Career[] careers = CareerManage.instance.Careers;
		int careerCount = careers.Length;

		if(isInitRender){
			if(currentMMPart != null){
				currentMMPart.gameObject.SetActive(false);
			}
			currentMMPart = transform.Find("store/heroStore");
			currentMMPart.gameObject.SetActive(true);
			heroTable.transform.localPosition = Vector3.zero;
			// Rows are count/2 rounded up, 140 each, plus 20: 5 careers give (2+1)*140+20 = 440.
			int height = (careerCount/2 + careerCount %2) * 140 + ( 2 * 10);
			heroTable.SetDimensions(300, height);
			stage = Instantiate(heroStage) as GameObject;
		} 


		for(int i=0;i<careerCount;i++)
		{
			GameObject head = null;
			if(isInitRender){
				head = NGUITools.AddChild(heroTable.gameObject, heroHeadPrefab);
				UIEventListener.Get(head).onClick = ClickHeroHead;
				head.GetComponent<UISprite>().spriteName = careers[i].Key;
				// Two columns 140 apart from (20,-20): i=3 is placed at (160,-160).
				head.transform.localPosition = new Vector3(x + (i%2)*140, y -  (i/2) *140, 0);
				// The head's name is its index; later Find(i.ToString()) and ClickHeroHead's
				// int.Parse depend on this.
				head.name = i.ToString();
			}else{
				head = heroTable.transform.Find(i.ToString()).gameObject;
			}
			// Badge priority is free, then coming, then locked; the first three branches each
			// switch one badge on and leave the other two as they were, and only the last branch
			// turns all three off.
			if(careers[i].Status==Career.FREE){
				head.transform.Find("free").gameObject.SetActive(true);
			}else if( careers[i].Status == Career.COMMING){
				head.transform.Find("come").gameObject.SetActive(true);
			}
			else if(!careers[i].IsAvailable){
				head.transform.Find("lock").gameObject.SetActive(true);
			}else {
				head.transform.Find("free").gameObject.SetActive(false);
				head.transform.Find("come").gameObject.SetActive(false);
				head.transform.Find("lock").gameObject.SetActive(false);
			}
		}
		transform.Find(STORE_HERO_INFO+"jade").GetComponent<UILabel>().text = DataEnvironment.m_instance.Summoner.JadeCoin+"";
		transform.Find(STORE_HERO_INFO+"gold").GetComponent<UILabel>().text = DataEnvironment.m_instance.Summoner.GoldCoin+"";


		// The head named after heroId must exist, so heroId must be below the career count.
		ClickHeroHead(heroTable.transform.Find(heroId.ToString()).gameObject);
	}


	private void ClickHeroHead(GameObject head){
		heroId = int.Parse(head.name);
		Career c = CareerManage.instance.Careers[heroId];

		// The model is rebuilt only when a different head is clicked; clicking the same head keeps
		// the current one.
		if(currentSelectedHero!=head.transform){
			ShowHeroOnStage(c);
		}
		if(currentSelectedHero!=null) {
			currentSelectedHero.Find("select").gameObject.SetActive(false);
		}
		head.transform.Find("select").gameObject.SetActive(true);
		currentSelectedHero = head.transform;

		CleanSkillDesc();
		// Heroes with the coming status get no info or name zone.
		if(c.Status != Career.COMMING){
			transform.Find(STORE_HERO_INFO).gameObject.SetActive(true);
			transform.Find(STORE_HERO_NAME).gameObject.SetActive(true);

			transform.Find(STORE_HERO_NAME+"heroName").GetComponent<UILabel>().text = c.Name;
			transform.Find(STORE_HERO_NAME+"heroTitle").GetComponent<UILabel>().text = c.Title;
	        transform.Find(STORE_HERO_INFO+"scroll/desc").GetComponent<UILabel>().text = c.Description;
	
	        // The buy button and both price rows are shown only for heroes that are not yet
	        // available.
	        transform.Find(STORE_HERO_INFO+"buyer/buy").gameObject.SetActive(!c.IsAvailable);
			transform.Find(STORE_HERO_INFO+"buyer/0").gameObject.SetActive(!c.IsAvailable);
			transform.Find(STORE_HERO_INFO+"buyer/1").gameObject.SetActive(!c.IsAvailable);
	        transform.Find(STORE_HERO_INFO+"buyer/0/price").GetComponent<UILabel>().text = c.GoldPrice.ToString();
			
	        transform.Find(STORE_HERO_INFO+"buyer/1/price").GetComponent<UILabel>().text = c.JadePrice.ToString();
			//load icons of skills
			for(int i=0;i<5;i++){
				transform.Find(STORE_HERO_NAME+"skills/"+i).GetComponent<UISprite>().spriteName =  string.Format("skillIcon{0}_{1}",heroId,i);
			}
			// Without skill data a request is sent and nothing is shown yet; with data, the skill
			// slot selected earlier is shown again for the new hero.
			if(c.Skillinfos==null){
				GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_CAREER_SKILL_REQ(heroId), false);
			}else if(currentSelectedSkill!=null){
				ClickSkill(currentSelectedSkill.gameObject);
			}
		}
		else{
			transform.Find(STORE_HERO_INFO).gameObject.SetActive(false);
			transform.Find(STORE_HERO_NAME).gameObject.SetActive(false);
		}
	}

	private void ShowHeroOnStage(Career c){
		// The previous model is reparented to the pool before it is despawned, so it leaves the
		// stage.
		if(hero!=null && hero.activeInHierarchy){
			hero.transform.parent = ResourceManager.m_instance.m_GamePool.transform;
			ResourceManager.m_instance.m_GamePool.Despawn(hero.transform);
		}
		// Heroes not open yet (status 10) get no model.
		if(c.Status != Career.COMMING){
			hero = MappingManage.Create("MappingAsset/Play/"+c.Key);
			// The model is placed at the stage's "stage" child, turned 180 degrees and parented to
			// it, so it moves with the stage.
			hero.transform.position = stage.transform.Find("stage").position;
			hero.transform.localEulerAngles = new Vector3(0,180,0);
			hero.transform.parent = stage.transform.Find("stage");
			hero.GetComponent<CharacterAnimation>().PlayDance();
		}
	}

	/// <summary>
	/// Child "1" is the selected look and "0" the normal one; the button's name is the skill index
	/// into the current hero's skillNames and skillDescs.
	/// </summary>
	public void ClickSkill(GameObject skillBtn){
		if(currentSelectedSkill!=null){
			currentSelectedSkill.Find("1").gameObject.SetActive(false);
			currentSelectedSkill.Find("0").gameObject.SetActive(true);
		}
		currentSelectedSkill = skillBtn.transform;
		currentSelectedSkill.Find("1").gameObject.SetActive(true);
		currentSelectedSkill.Find("0").gameObject.SetActive(false);
		int idx = int.Parse(skillBtn.name);
		transform.Find("store/heroStore/infoZone/skill/name").GetComponent<UILabel>().text =  CareerManage.instance.Careers[heroId].skillNames[idx];
		transform.Find("store/heroStore/infoZone/skill/desc").GetComponent<UILabel>().text =  CareerManage.instance.Careers[heroId].skillDescs[idx];
	}
	/// <summary>
	/// Clears the highlight and text but keeps currentSelectedSkill, so ClickHeroHead can show the
	/// same slot for the next hero.
	/// </summary>
	private void CleanSkillDesc(){
		if(currentSelectedSkill!=null){
			currentSelectedSkill.Find("1").gameObject.SetActive(false);
			currentSelectedSkill.Find("0").gameObject.SetActive(true);
		}
		transform.Find("store/heroStore/infoZone/skill/name").GetComponent<UILabel>().text =string.Empty;
		transform.Find("store/heroStore/infoZone/skill/desc").GetComponent<UILabel>().text =string.Empty;
	}


	public void BuyHero(GameObject buyBtn){
		// Three guards, each showing a popup and returning: no hero selected, hero already owned,
		// or hero not yet open.
		if(!currentSelectedHero){
			GlobalManage.m_globaManage.m_uiModule.ShowPopInfo("没有选定英雄，操作非法",null,true);
			return;
		}
		Career c = CareerManage.instance.Careers[heroId];
		if(c.IsAvailable){
			GlobalManage.m_globaManage.m_uiModule.ShowPopInfo("已经拥有，操作非法",null,true);
			return;
		}
		if(c.Status == Career.COMMING){
			GlobalManage.m_globaManage.m_uiModule.ShowPopInfo("尚未开放，操作非法",null,true);
			return;
		}
		// The pressed button's name must parse as a byte; it is sent as the third argument with
		// the shop id and heroId.
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_BUY_GOODS_REQ(HERO_STORE_SHOP_ID, heroId, byte.Parse(buyBtn.name)),true);
	}




	private void SelectMenuButton(Transform button){
		if(currentSelectedButton!=null){
			// Selection state is the first character of the sprite name: "1abc" becomes "0abc"
			// here, and the reverse happens below for the new button.
			string normalSprite = "0" + currentSelectedButton.GetComponent<UISprite>().spriteName.Substring(1);
			currentSelectedButton.GetComponent<UISprite>().spriteName = normalSprite;
			currentSelectedButton.Find("indi").gameObject.SetActive(false);
			currentSelectedButton.Find("title").GetComponent<UILabel>().gradientTop = Color.gray;
			currentSelectedButton.Find("title").GetComponent<UILabel>().gradientBottom = Color.gray;
		}
		button.Find("indi").gameObject.SetActive(true);
		button.Find("title").GetComponent<UILabel>().gradientTop = Color.white;
		button.Find("title").GetComponent<UILabel>().gradientBottom = Color.white;
		string selectedSprite = "1" + button.GetComponent<UISprite>().spriteName.Substring(1);
		button.GetComponent<UISprite>().spriteName = selectedSprite;
		currentSelectedButton = button;
	}

	/// <summary>
	/// Hides the button's parent and this menu's child with the same name, then returns to the main
	/// view.
	/// </summary>
	public void Back2MM(GameObject button){
		DestroyStage();
		button.transform.parent.gameObject.SetActive(false);
		transform.Find(button.transform.parent.name).gameObject.SetActive(false);
		ResetMainmenu(null);
	}
	/// <summary>
	/// Also runs from OnDisable, so leaving the menu always frees the model, the stage and all
	/// heads.
	/// </summary>
	private void DestroyStage(){
		if(hero!=null && hero.activeInHierarchy){
			hero.transform.parent = ResourceManager.m_instance.m_GamePool.transform;
			ResourceManager.m_instance.m_GamePool.Despawn(hero.transform);
		}
		Destroy(stage);
		DestroyAllChildren(transform.Find("store/heroStore/heroZone/scroll/heads"));
	}

	public void ResetMainmenu(HotNews[] news = null){
		if(news != null){
			UpdateNews(news);
		}
		ShowMM(true);
		ShowHeroStore(false);
		SelectMenuButton(transform.Find("menuZone/MM/home"));
	}

	public static void DestroyAllChildren(Transform parent){
		int count = parent.childCount;
		// DestroyImmediate removes the child at once, so index 0 is always the next one; the count
		// is read before the loop because childCount shrinks.
		for(int i=0;i<count;i++){
			DestroyImmediate(parent.GetChild(0).gameObject);
		}
	}
	// Update is called once per frame
	void Update () {
		InfoPanDragging();
	}

	void OnDisable(){
		DestroyStage();
		if(onPlay){
			onPlay.SetActive(false);
		}
	}

	private void UpdateNews(HotNews[] news){
		currentNews = news;
		
		// News item i goes into the mmnews child named i, so there must be at least as many
		// children as news entries.
		for(int i=0; i<news.Length; i++){
			Transform item = mmnews.transform.Find(i+"");
			item.Find("l").GetComponent<UILabel>().text = news[i].desc;
			item.Find("aud").GetComponent<UILabel>().text = GetLocalNum(news[i].auditor);
			StartCoroutine( LoadManager.m_instance.DownloadNewsImg(news[i].img,item) );
		}
	}

	public void playNewsReplay(GameObject button){
		if(currentNews!=null){
			// The button's name is an index into currentNews; nothing happens before news has
			// arrived.
			PlayReplay(currentNews[int.Parse(button.name)].replay);
		}
	}

	/// <summary>
	/// Values of 10000 or more are shown in units of 10000, truncated: 25000 gives "2万" and 9999
	/// stays "9999".
	/// </summary>
	public static string GetLocalNum(int num){
		if(num < 10000)
			return num+"";
		else
			return (num/10000) + "万";
	}

	public void PlayReplay(string replay){
		SceneModule.replayName = replay;
		// The query is replayName=<replay>_<curReplayIndex>, e.g. "abc" with index 2 gives
		// replayName=abc_2.
		StringBuilder replayURLbuilder = new StringBuilder(replayURL).Append("?").Append("replayName=").Append(replay).Append("_").Append(SceneModule.curReplayIndex);

		LoadManager.m_instance.LoadDataFromHttpServer(replayURLbuilder.ToString(),true);
		// The handler of an earlier call (left when its download failed) is removed first, so each
		// load stores the data and starts the replay once.
		LoadManager.m_instance.LoadFinishEvent -= m_replayLoaded;
		// On load finish, the downloaded data is stored before the replay starts, since Replay
		// needs it.
		m_replayLoaded = delegate() {
			LoadManager.m_instance.storeDownLoadData();
			GlobalManage.m_globaManage.m_sceneModule.Replay();
		};
		LoadManager.m_instance.LoadFinishEvent += m_replayLoaded;
	}

	public void ShowPlay(GameObject play)
	{
		
		// A hidden panel is opened and replaces any open one; an open panel is closed, while
		// onPlay keeps pointing at it.
		if(!play.activeInHierarchy)
		{
			if(onPlay && onPlay.activeInHierarchy) {
				onPlay.SetActive(false);
			}

			play.SetActive(true);
			onPlay = play;
		}
		else{
			play.SetActive(false);
		}
			
	}
}
