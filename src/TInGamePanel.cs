/*
 * Drives the in-game HUD: it spawns pooled health bars hooked to HP events, shows floating damage
 * and score texts, and keeps the score, experience, level, leaderboard, mini-map and skill-point
 * widgets in step with the controlled player. ShowText records each floating text as a TipObject,
 * and the SlowUpdate coroutine destroys it once tipDuration has passed. Tank upgrade offers go
 * from Setlevel to ShowUpTank; UpgradeTank sends the choice, and CloseUpTank hides the zone and
 * may offer the next step. Start sets currentPoints, which ShowPoints and ShowKillNote read, and
 * InitInGamePanel creates kingGO, which UpdateRank moves.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using I2.Loc;

public class TInGamePanel : MonoBehaviour
{
    /// <summary>
    /// Length of the skill cooldown arrays, so IsInCD accepts indices 0 to 4 besides -1.
    /// </summary>
    private const int SKILL_ICON_NUM = 5;
    /// <summary>
    /// Button-name value that UpgradeTank treats as declining the offer rather than as an index
    /// into the career's Upgrade array.
    /// </summary>
    private const int KEEP_TANK = 5;
    public GameObject m_ProcessBar;
    /// <summary>
    /// Offer slots for ShowUpTank, which fills every entry except the last one in this list.
    /// </summary>
    public List<GameObject> UpTank;
    /// <summary>
    /// Static, so shared by every panel instance; Init resets it to -1, the same "no skill" value
    /// that IsInCD answers false for.
    /// </summary>
    private static int longPressSkillIndex = -1;
    private static int longPressTimer;
    private Transform skillDesc;
    /// <summary>
    /// Children of allTankFace, gathered in Init; ShowUpTank lends some to offer slots and
    /// ReturnTankFace moves each one back.
    /// </summary>
    private List<Transform> tankfaces;
    private int m_levelTime;//tmp, debug
    public UILabel fps;
    public UILabel net;
    public GameObject m_HudParent;
    public GameObject heroHudPrefab;
    public GameObject monsterHudPrefab;
    public GameObject m_infoZone;
    public UILabel m_Perpath;
    public  UILabel m_Lvl;//当前关卡数
    public UIButton m_NetWorkButton;
    public GameObject killNote;
    float m_moveTime = 0.8f;
    /// <summary>
    /// Seconds between expiry sweeps, so a floating text can stay up to about tipDuration plus this
    /// long.
    /// </summary>
    private float SlowUpdateTime = 2f;
    List<TipObject> tipObjectList = new List<TipObject>();
    /// <summary>
    /// Used both as the HUDText lifetime in ShowText and as the expiry limit in IsOutOfTime.
    /// </summary>
    float tipDuration = 3f; 
    private bool[] skillCDFlags;
    [HideInInspector]
    public SByte[] skillCDCut;
    
    /// <summary>
    /// Last shown values; Update rewrites the fps and net labels only when these change.
    /// </summary>
    int last_fps = 0;
    long last_net = 0;

    /// <summary>
    /// Ten-frame window that Update averages to get the frame rate.
    /// </summary>
    float tenFrameTime = 0f;
    int tenFrameCounter = 0;

    /// <summary>
    /// Init runs on every enable, so tankfaces is rebuilt and the score is reset to 0 each time the
    /// panel comes back.
    /// </summary>
    void OnEnable()
    {
        Init();
        // Index 0 of AutoColors is the AutoFireOff colour.
        transform.Find("auto").GetComponent<UISprite>().color=AutoColors[0];
        StartCoroutine(SlowUpdate());
    }

    /// <summary>
    /// Ends and hides any running process bar so it does not remain when the panel is enabled
    /// again.
    /// </summary>
    void OnDisable() {
        HideProcessBar();
    }

    void Init() {
        // The skill cooldown arrays are only allocated in battle mode; in replays IsInCD would
        // index a null array.
        if (SceneModule.CurrentGameMode == SceneModule.GAME_MODE_BATTLE) {
            skillCDFlags = new bool[SKILL_ICON_NUM];
            skillCDCut = new SByte[SKILL_ICON_NUM];
        }

        // Only index 2 reaches SetScore; the calls with 24 to 27 return from SetHudInfo without
        // effect.
        SetHudInfo(2,0);
        SetHudInfo(24, 0);
        SetHudInfo(25, 0);
        SetHudInfo(26, 0);
        SetHudInfo(27, 0);
        longPressTimer = 0;
        longPressSkillIndex = -1;

        // A new list each time, so repeated enables do not add the same children twice.
        tankfaces = new List<Transform>();
        Transform allTankFace = transform.Find("allTankFace");
        for (int i= 0; i < allTankFace.childCount; i++) {
            tankfaces.Add(allTankFace.GetChild(i));
        }

    }

    /// <summary>
    /// Every SlowUpdateTime seconds, removes each floating text whose tipDuration has passed.
    /// </summary>
    private IEnumerator SlowUpdate()
    {
        while (true) {
            for (int i = 0; i < tipObjectList.Count; i++) {
                if (IsOutOfTime(tipObjectList[i])) {
                    RemoveObject(tipObjectList[i]);
                }
            }
            yield return new WaitForSeconds(SlowUpdateTime);
         }
    }

    void Update()
    {
        tenFrameTime += Time.deltaTime;
        tenFrameCounter++;
        if (tenFrameCounter == 10)
        {
            // Frames divided by elapsed time: 10 frames in 0.2 s gives 50, and the label then
            // shows 75 because of the +25 below.
            int cur_fps = (int)(tenFrameCounter / tenFrameTime);

            tenFrameCounter = 0;
            tenFrameTime = 0f;

            // The bare fps and net checks use Unity's object test, so a missing label is skipped
            // rather than written.
            if (cur_fps != last_fps && fps)
            {
                last_fps = cur_fps;
                fps.text = (cur_fps + 25).ToString();
            }
        }

        // The delay value comes from TimeHelp.s_networdDelay and is only pushed to the label when
        // it differs from the last shown one.
        if (last_net != TimeHelp.s_networdDelay && net)
        {
            last_net = TimeHelp.s_networdDelay;
            net.text = last_net.ToString();
        }


        if (SceneModule.CurrentGameMode == SceneModule.GAME_MODE_REPLAY)
        {
            //youke don't update skills.
            return;
        }
        
	}

    /// <summary>
    /// Activates the object's existing m_hud unless it is dead; the HUD must already have been made
    /// by CreateHeroHudInfo or CreateMonsterHud.
    /// </summary>
    public void ShowHudInfo(LivingObject lo)
    {
		if (lo.Dead) {
			return;
		}
        //screen position
        Vector3 pos = Camera.main.WorldToViewportPoint(lo.transform.position);
        bool show = (pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1);
        lo.m_hud.SetActive(true);
    }

	/// <summary>
	/// Spawns and wires a HUD only when hero.m_hud is unset, so HP and total-HP handlers are added
	/// once per HUD; later calls reuse it and only refresh friend state, name and values.
	/// </summary>
	public void CreateHeroHudInfo(PlayerRole hero,int type, bool self)
	{
		GameObject hudGO = hero.m_hud;
		if (hudGO == null) {
			hudGO = ResourceManager.m_instance.m_GamePool.Spawn(heroHudPrefab.transform).gameObject;
			hudGO.GetComponent<PeopleHudManager>().SetIsHeroHud(true);
			UIFollowTarget follow = hudGO.GetComponent<UIFollowTarget>();
			follow.uiCamera = UICamera.currentCamera;
			follow.gameCamera = Camera.main;
			// The bar follows the hero's child named "HudInfo", projected from the main camera
			// onto the UI camera.
			follow.target = hero.transform.Find("HudInfo");
			hudGO.transform.parent = m_HudParent.transform;
			hudGO.transform.localScale = Vector3.one;
			hero.m_hud = hudGO;
			
			PeopleHudManager hudManager = hudGO.GetComponent<PeopleHudManager>();
			hero.HPChangeEvent += hudManager.SetHp;
			hero.TotalHPChangeEvent += hudManager.SetTotalHP;
			hudManager.m_heroName.text = hero.LOLName;
			// Flag sprite name comes from StartMenu.nationABMap, keyed by the hero's NationCode.
			hudManager.transform.Find("flag").GetComponent<UISprite>().spriteName = StartMenu.nationABMap[hero.NationCode];
		}
		hudGO.SetActive(true);
		// type 1 marks the hero as a friend; self is passed through unchanged.
		hudGO.GetComponent<PeopleHudManager>().SetFriend(type == 1, self);
		hudGO.name = hero.Id + "heroHUD";
	
		hero.SetTotalHp(hero.TotalHP);
		hero.SetHp(hero.HP);
	}

    /// <summary>
    /// Same spawn-once wiring as CreateHeroHudInfo, without name, flag or friend state, and only
    /// the current HP is reapplied.
    /// </summary>
    public void CreateMonsterHud(Monster monster,int type, bool self)
    {
        GameObject hudGO = monster.m_hud;
        if (hudGO == null)
        {
            hudGO = ResourceManager.m_instance.m_GamePool.Spawn(monsterHudPrefab.transform).gameObject;
            PeopleHudManager hudManager = hudGO.GetComponent<PeopleHudManager>();
            monster.HPChangeEvent += hudManager.SetHp;
            monster.TotalHPChangeEvent += hudManager.SetTotalHP;
            hudGO.GetComponent<UIFollowTarget>().uiCamera = UICamera.currentCamera;
            hudGO.GetComponent<UIFollowTarget>().gameCamera = Camera.main;
            hudGO.GetComponent<UIFollowTarget>().target = monster.transform.Find("HudInfo");
            hudGO.transform.parent = m_HudParent.transform;
            hudGO.transform.localScale = Vector3.one;
            monster.m_hud = hudGO;
        }
        hudGO.SetActive(true);
        monster.SetHp(monster.HP);
    }
	
	/// <summary>
	/// Destroys every HUD child except one named "FPS"; Unity destroys at frame end, so iterating
	/// the children meanwhile is fine, and a hero or monster whose m_hud was destroyed compares
	/// equal to null, so its Create method spawns a new one.
	/// </summary>
	public void ClearHudInfo()
	{
		int count = m_HudParent.transform.childCount;
		if (count == 0) {
			return;
		}
        foreach (Transform child in m_HudParent.transform)
        {
            if (child.gameObject.name != "FPS")
            {
                Destroy(child.gameObject);
            }
        }
    }

    /// <summary>
    /// -1 means no skill; any other index reads skillCDFlags directly.
    /// </summary>
    public bool IsInCD(int skillIndex){
        if (skillIndex == -1)
            return false;
        return skillCDFlags[skillIndex];
    }

    /// <summary>
    /// Activates the bar before starting it; HideProcessBar ends it before deactivating.
    /// </summary>
    public void ShowProcessBar(int time, String what,byte looknFeel)
    {
        m_ProcessBar.SetActive(true);
        m_ProcessBar.GetComponent<UIProcessBarManager>().StartProcess(time, what, looknFeel);
    }

    public void HideProcessBar()
    {
        
        m_ProcessBar.GetComponent<UIProcessBarManager>().EndProcess();
        m_ProcessBar.SetActive(false);
    }

    // targetType : 0 player, 1 monster
    /// <summary>
    /// 显示数字调用
    /// </summary>
    /// <param name="targetType">Target type.</param>
    /// <param name="targetId">Target identifier.</param>
    /// <param name="number">Number.</param>
    /// <param name="numberType">Number type.</param>
    /// <param name="skillID">Skill I.</param>
    public void   ShowFloatNumber(byte targetType, int targetId, int number, byte numberType, int skillID,int viewID)
    {
        // Only numbers meant for the current shooter's view are shown, and number types above 5
        // are dropped.
        if (numberType < 0 || numberType > 5||viewID!=SceneModule.currentShootPID)
        {
            return;
        }
        
        LivingObject lo = null;
		// Type 0 looks up players, 1 and 5 look up monsters; any other type leaves lo null and
		// returns below.
		switch (targetType) {
		case 0:
			lo =   DataEnvironment.m_instance.PlayerManager.GetLivingById (targetId);
			break;
		case 1:
        case 5:
			lo = DataEnvironment.m_instance.MonsterManager.GetLivingById (targetId);
			break;
		}
		
        if (lo == null)
        {
            return;
        }

		float duration = 0f;
		// Hurt types up to Crit flash the target, except when the target is the viewing player
		// itself.
		if (numberType <= (byte)ShowTextType.Crit && targetId!=viewID)
		{
			lo.ShowHurtFlush (duration);
		}
		
		if (lo == null) {
			return;
		}
		// z becomes the x part of the offset given to ShowText: 0 for the viewer's own player or
		// Summoned, otherwise a random draw from 0 to 0.2.
		float  z;
		//暂时紫色怪物的号令火花都在中间的hurtpoint包括自己
		if ((targetType==0 && targetId==viewID )|| numberType==(byte)ShowTextType.Summoned) {
			z=0;
		}
        else
        {
            z = UnityEngine.Random.Range(0, 0.2f);
            
            // The sign flips when the camera's follow target lies at a greater z than the object,
            // so a draw of 0.15 becomes -0.15.
            z = Camera.main.GetComponent<CSmoothFollow>().target.position.z>lo.transform.position.z? -z:z;
        }

        float y = 0.25f;
        // Summoned and Score texts sit higher, at 0.4 instead of 0.25.
        if (numberType == (byte)ShowTextType.Summoned || numberType == (byte)ShowTextType.Score)
        {
            y = 0.4f;
        }
        
        float x = 0;
        // The text is anchored at the object's enclose hook from LivingObjectEffectManager,
        // shifted by (z, y, x).
        ShowText(lo.GetComponent<LivingObjectEffectManager>().GetEncloseHook(), number.ToString(), numberType, new Vector3(z, y, x));
        if (numberType == (byte)ShowTextType.Summoned) {
            // Summoned also spawns an effect at the object's HurtPoint child.
            ResourceManager.m_instance.InitEffectObj("TARGETEFFECTSUMMONED23",lo.transform.Find("HurtPoint").position,Quaternion.identity);
        }
    }

    void ShowText(Transform targetTransform, String text, byte type, Vector3 targetPos)
    {
        // A HUD text over the target, offset by targetPos: hurts white, HP recovery green, score
        // and gold yellow. It stays for tipDuration; SlowUpdate then removes it.
        GameObject go = NGUITools.AddChild(m_HudParent, Resources.Load("MappingAsset/Prefab/HudText") as GameObject);
        // Converts the shifted world point to NGUI space through WorldToUI.
        go.transform.position = WorldToUI(targetTransform.position + targetPos);
        Color color = type <= (byte)ShowTextType.Crit ? GameConfig.USED_COLOR.HURT_WHITE : type == GameConfig.HP_RECOVER ? Color.green : Color.yellow;
        go.GetComponentInChildren<HUDText>().Add(text, color, tipDuration);
        TipObject tip = new TipObject();
        // Creation time that IsOutOfTime compares against tipDuration.
        tip.time = Time.time;
        tip.go = go;
        tipObjectList.Add(tip);
    }

    /// <summary>
    /// Projects a world point to screen pixels with the main camera, then back to world space with
    /// the UI camera at z 0, giving a position NGUI widgets can use.
    /// </summary>
    public Vector3 WorldToUI(Vector3 point)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(point);
        return UICamera.currentCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0));
    }
    public bool IsOutOfTime(TipObject tipObject)
    {
        // Strict comparison: a text created at 10.0 with a 3 s duration is still kept at exactly
        // 13.0.
        return Time.time > tipObject.time + tipDuration; 
    }
    public void RemoveObject(TipObject tipObject)
    {
        tipObjectList.Remove(tipObject);
        Destroy(tipObject.go);
    }

    /// <summary>
    /// Only index 2 has an effect, passing the value to SetScore.
    /// </summary>
    public void SetHudInfo(int index, int value) {
        if (index == 2)
        {
            SetScore(value);
        }

    }
    //Reset HurtFloatText
    public void ResetInGamePanel()
    {
        // Runs backwards because RemoveObject shrinks the list; going forward would skip the entry
        // after each removal.
        for (int i = tipObjectList.Count - 1; i >= 0; i--)
        {
            RemoveObject(tipObjectList[i]);
        }
        
    }

    public void ShowKillNote(int killerId, byte killerType, int deadId, string killerName,byte reviveSec)
    {
        DataEnvironment dataCenter = DataEnvironment.m_instance;

        // Any killer other than the controlled player is handled as the controlled player's own
        // death.
        if (killerId == dataCenter.ControlPlayer.Id)
        {
            MyAnalystics.TrackUserOperation("KillOtherPlayer");
            PlayerRole deadRole= dataCenter.PlayerManager.GetLivingById(deadId) as PlayerRole;
            Transform banner = transform.Find("killNote");
            banner.gameObject.SetActive(true);
            // Falls back to the NONAME text when the dead player is unknown or has an empty name.
            banner.GetComponent<UILabel>().text = string.Format(ScriptLocalization.YOUKILL,(deadRole==null|| deadRole.LOLName==string.Empty)? ScriptLocalization.NONAME: deadRole.LOLName);
            // Slides the banner to x 0 in 1 s, holds 2 s, slides to x -750 in 1 s, then parks it
            // at (750, 270, 0) hidden, about 4 s in all.
            DOTween.Sequence().Append(banner.DOLocalMoveX(0, 1f).SetEase(Ease.InOutCubic)).AppendInterval(2f).Append(banner.DOLocalMoveX(-750, 1f).SetEase(Ease.InOutCubic)).AppendCallback(() => {
                banner.localPosition = new Vector3(750, 270, 0);
                banner.gameObject.SetActive(false);
            });
        }
        else
        {
            MyAnalystics.TrackUserOperation("Dead", "Lv_" + levelStr);

            KilledPanel killed = GlobalManage.m_globaManage.m_uiModule.GetKilledPanel();
            killed.gameObject.SetActive(true);
            // Order: killer name, score text, level text, survival time, and the best score read
            // before it is updated below.
            string[] info = new string[5];
            info[0] = killerName;
            info[1] = scoreStr;
            info[2] = levelStr;
            info[3] = TimeHelp.longToStr(TimeHelp.s_serverCurrentTime - DataEnvironment.m_instance.ControlPlayer.liveTime);
            info[4] = DataEnvironment.m_instance.bestScore.ToString();

            bool newbest = false;
            // Only a strictly higher score becomes the new best, kept in memory and in PlayerPrefs
            // under "diepBest".
            if (myScore > DataEnvironment.m_instance.bestScore)
            {
                DataEnvironment.m_instance.bestScore = myScore;
                newbest = true;
                PlayerPrefs.SetInt("diepBest", myScore);
            }
            killed.InitKilledValue(info, newbest,reviveSec);
            // Closes the open skill-point widget and hides any upgrade offer without offering
            // another.
            if (currentPoints.gameObject.activeInHierarchy)
            {
                currentPoints.GetComponent<SkillPointManager>().ClosePoint();
            }
          
            CloseUpTank(false);
        }        
        
    }
    /// <summary>
    /// Set in Start to "point8", then replaced in ShowPoints by the widget matching the number of
    /// skills.
    /// </summary>
    private Transform currentPoints;
    private int currentSkillLevelMax;

    /// <summary>
    /// Picks the widget named by skill count, e.g. 8 skills use "point8"; an open widget is closed
    /// first when its child count differs from the skill count. Its SkillLevel_Max becomes the cap
    /// that UpgradeAbility checks.
    /// </summary>
    public void ShowPoints(short unusedPoint)
    {
        byte[] skills = DataEnvironment.m_instance.ControlPlayer.SkillLevels;

        if (currentPoints.gameObject.activeInHierarchy && skills.Length != currentPoints.childCount) {
            currentPoints.GetComponent<SkillPointManager>().ClosePoint();
        }

        currentPoints = transform.Find("point"+skills.Length);
        currentPoints.gameObject.SetActive(true);
        SkillPointManager spm = currentPoints.GetComponent<SkillPointManager>();
        spm.ShowSkillUpgrade(skills, unusedPoint);
        currentSkillLevelMax = spm.SkillLevel_Max;
    }

    /// <summary>
    /// Nine colours, filled in the static constructor.
    /// </summary>
    public static List<Color> pointColor= new  List<Color>();
    /// <summary>
    /// Channel values are divided by 255 to get Unity's 0 to 1 range, e.g. alpha 210 becomes about
    /// 0.82.
    /// </summary>
    static readonly Color AutoFireOff = new Color(150,150,150,210)/255f;
    static readonly Color AutoFireOn = new Color(144,209,250,210)/255f;
    static readonly Color AutoSpinOn = new Color(102,218,148,210)/255f;

    /// <summary>
    /// Indexed by m_autoSetting: 0 off, 1 auto fire, 2 auto spin.
    /// </summary>
    static readonly Color[] AutoColors ={ TInGamePanel.AutoFireOff, TInGamePanel.AutoFireOn, TInGamePanel.AutoSpinOn };

    static TInGamePanel()
    {
        pointColor.Add(new Color(234 / 255f, 176 / 255f, 138 / 255f));
        pointColor.Add(new Color(230 / 255f, 98 / 255f, 236 / 255f));
        pointColor.Add(new Color(151 / 255f, 102 / 255f, 217 / 255f));
        pointColor.Add(new Color(94 / 255f, 146 / 255f, 229 / 255f));
        pointColor.Add(new Color(235 / 255f, 209 / 255f, 112 / 255f));
        pointColor.Add(new Color(232 / 255f, 101 / 255f, 115 / 255f));
        pointColor.Add(new Color(143 / 255f, 234 / 255f, 103 / 255f));
        pointColor.Add(new Color(97 / 255f, 238 / 255f, 229 / 255f));
        pointColor.Add(new Color(179 / 255f, 179 / 255f, 179 / 255f));
    }

    //used on UI
    public void UpgradeAbility(GameObject up)
    {
        // Raises one skill only when an unallocated point exists and the level is below
        // currentSkillLevelMax, then sends the remaining points and the whole level array.
        PlayControl con = DataEnvironment.m_instance.ControlPlayer;
        if (con.UnallocatedSkillPoint > 0)
        {
            // The button's name is the skill index, e.g. "3" raises SkillLevels[3]; int.Parse
            // throws FormatException on a non-numeric name.
            int up_index = int.Parse(up.name);// the plus point skill
            if (con.SkillLevels[up_index] < currentSkillLevelMax)
            {
                con.UnallocatedSkillPoint--;
                con.SkillLevels[up_index]++;
                GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_SET_SKILL_LEVELS_REQ(con.UnallocatedSkillPoint, con.SkillLevels), true);
            }
            
        }
    }
	
    public void SetExp(int exp,int nextLevelExp)
    {
        // Width runs linearly from 20 to 300 px, e.g. 50 of 100 exp gives 20 + 140 = 160.
        float expValue = 20f + 280f * exp / nextLevelExp;
        int height = 22;
        transform.Find("expshell/exp").GetComponent<UISprite>().SetDimensions((int)expValue,height);
    }

    /// <summary>
    /// Thousands count last written to the label, so large scores only relabel when it changes.
    /// </summary>
    int shownScoreK = 0;
	int myScore;
    string scoreStr = string.Empty;
    public void SetScore(int score)
    {
		myScore = score;
        // Width runs from 14 to 200 px, scaled to the largest of 1000, the leader score
        // (championScoreK*100) and the player's own score; e.g. 500 against 1000 gives 107.
        float scoreValue = 14f + 186f * score / Mathf.Max(1000, championScoreK * 100, score);
        int height = 18;
        transform.Find("scoreshell/score").GetComponent<UISprite>().SetDimensions((int)scoreValue, height);
        // Below 10000 the label shows the exact score; from 10000 on it changes only when the
        // thousands count does, e.g. 12345 shows "12.3k" and stays so until 13000.
        int scoreK = score / 1000;
        if (score < 10000) {
            shownScoreK = scoreK;
            scoreStr = score.ToString();
            transform.Find("scoreshell/value").GetComponent<UILabel>().text =scoreStr;
        } else if (scoreK != shownScoreK) {
            shownScoreK = scoreK;
            scoreStr = (Math.Round(score / 1000f, 1)).ToString() + "k";
        transform.Find("scoreshell/value").GetComponent<UILabel>().text =scoreStr;
        }
       }

    /// <summary>
    /// Also read by the death analytics and the kill panel in ShowKillNote.
    /// </summary>
    string levelStr = "1";
    /// <summary>
    /// Offers an upgrade only when the offer zone is hidden, the level is not 1 and a career is
    /// given.
    /// </summary>
    public void Setlevel(short level, Career curTankFace=null)//f fly in climax, so we need use career field temporarily.
    {
        
         levelStr=level.ToString();
        transform.Find("expshell/level").GetComponent<UILabel>().text = levelStr;
        GameObject upTankZone = transform.Find("upTank").gameObject;
        if (!upTankZone.activeInHierarchy && level != 1 && curTankFace != null)
        {
            ShowUpTank(level, curTankFace, upTankZone);
        }
    }

    /// <summary>
    /// Multiplier on the 15-level gap ShowUpTank needs; each decline in UpgradeTank adds one, and
    /// each shown offer resets it to 1.
    /// </summary>
    int Ignore_uptank = 1;

    void ShowUpTank(short level, Career curTankFace, GameObject upTankZone) {
        byte[] to = curTankFace.Upgrade;
        int levelGap = Ignore_uptank * 15;
        // Needs upgrade targets and enough levels past the career's UpLevel, e.g. UpLevel 15 after
        // one decline needs a gap of 30, so level 45.
        if (to!= null && to.Length > 0 && (level - curTankFace.UpLevel) >= levelGap)
        {
            Ignore_uptank = 1;
            // Returns every tank face first so faces lent to an earlier offer do not stay in the
            // slots.
            ReturnTankFace();

            upTankZone.SetActive(true);
            // Slides in to y -160; CloseUpTank slides it back to -370.
            upTankZone.transform.DOLocalMoveY(-160, 0.5f).SetEase(Ease.OutCirc);
            for (int i = 0; i < UpTank.Count - 1; i++)
            {
                GameObject tank = UpTank[i];
                if (i < to.Length)
                {                   
                    tank.SetActive(true);
                    byte upOne = to[i];
                    tank.transform.Find("name").GetComponent<UILabel>().text = CareerManage.instance.Careers[upOne].Name;
                    // Each face is the allTankFace child named by the target career id, reparented
                    // into its slot at y -70.
                    GameObject tankFace = transform.Find("allTankFace/" + upOne).gameObject;
                    tankFace.SetActive(true);
                    tankFace.transform.parent = tank.transform;
                    tankFace.transform.localPosition = new Vector3(0, -70, 0);
                }
                else {
                    tank.SetActive(false);
                }
            }
        }
    }
    void Start()
    {
        currentPoints = transform.Find("point8");
        currentSkillLevelMax = currentPoints.GetComponent<SkillPointManager>().SkillLevel_Max;
		// Creates pools for the two HUD prefabs that the Create methods spawn from.
		ResourceManager.m_instance.CreateObjPool (heroHudPrefab.transform, 1);
		ResourceManager.m_instance.CreateObjPool (monsterHudPrefab.transform, 1);
    }

    public void UpgradeTank(GameObject up)
    {
        // The button name is either KEEP_TANK or an index into the current career's Upgrade array.
        byte choice = byte.Parse(up.name);

        byte targetCareerId = 10;
        if (choice == KEEP_TANK)
        {
            Ignore_uptank++;
        }
        else {
            PlayControl control = DataEnvironment.m_instance.ControlPlayer;
            Career currCareer = control.tankFace;
            byte[] toArray = currCareer.Upgrade;
            // Refuses when the career has no upgrade array or the chosen career's UpLevel is above
            // the player's level.
            if (toArray == null || choice != KEEP_TANK && (CareerManage.instance.Careers[toArray[choice]].UpLevel > control.Level)) {
                UnityEngine.Debug.LogError("null upgrade data or level illegal");
                return;
            }

            targetCareerId = toArray[choice];
            // Sends the choice index, not the career id.
            GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_EQUIPMENT_ENVOLVE_REQ(choice), true);
        }
        MyAnalystics.TrackUserOperation((choice != KEEP_TANK ? "UpTank_" : "UpTank_Ignore"));

        // Declining closes without re-checking; choosing closes and re-checks, so a further offer
        // can appear straight away.
        CloseUpTank(choice != KEEP_TANK);


    }
    private void CloseUpTank(bool checkUpAgain)
    {
        Transform uptank = transform.Find("upTank");
        // Slides the zone down to y -370 over 0.5 s; only after that do faces return and the zone
        // hide.
        uptank.DOLocalMoveY(-370, 0.5f).OnComplete(() => {
            ReturnTankFace();
            uptank.gameObject.SetActive(false);
            if (checkUpAgain) {
                PlayerRole player = DataEnvironment.m_instance.ControlPlayer;
                // Uses the player's level and tankFace as they are when the slide ends.
                ShowUpTank(player.Level, player.tankFace, uptank.gameObject);
            }
        });
    }
    /// <summary>
    /// Moves each face back under allTankFace at the origin, hidden.
    /// </summary>
    void ReturnTankFace() {
        for (int i = 0; i < tankfaces.Count; i++)
        {
            Transform tankface = tankfaces[i];
            tankface.parent = transform.Find("allTankFace");
            tankface.localPosition = Vector3.zero;
            tankface.gameObject.SetActive(false);
        }
    }

    //扫描小地图//显示王者位置
    #region
    public void InitInGamePanel(Transform player)
    {
        Transform trans = transform.Find("mini/mymini");
        if (trans)
        {
            TargetMove move = trans.GetComponent<TargetMove>();
            move.SetTarget(player);
            // Scales map units to the 160 px mini-map, e.g. a mapWidth of 8000 gives 160 / 80 = 2.
            move.ratio = 160.0f / (DataEnvironment.m_instance.Location.mapWidth/100.0f);
        }

		// Empty object whose position UpdateRank sets, so the king marker can follow it like a
		// player.
		kingGO = new GameObject();
		kingGO.name = "kingPos";
		Transform king = transform.Find("mini/king");
		if (king) {
			king.gameObject.SetActive(true);
			TargetMove kmove = king.GetComponent<TargetMove>();
			kmove.SetTarget(kingGO.transform);
			kmove.ratio = 160.0f / (DataEnvironment.m_instance.Location.mapWidth/100.0f);
			// The king marker stays hidden until UpdateRank shows it.
			king.gameObject.SetActive(false);
		}
    }

	private GameObject kingGO;
	/// <summary>
	/// Leader's sortK from the last UpdateRank, 0 until then; SetScore scales the score bar by
	/// championScoreK * 100.
	/// </summary>
	private int championScoreK=0;
	public void UpdateRank(DiepPointer[] pointers, Int16 kingid, Int16 kingx, Int16 kingy)		{
		for (int i = 0; i < pointers.Length; ++i) {
			if (pointers [i].sortID == 0) {
				// sortID 0 is the leader's row.
				championScoreK = pointers [i].sortK;
			}
			// Rows are found by sortID; sortK is in hundreds, e.g. 123 shows "12.3k - name".
			transform.Find ("scoreBoard/" + pointers [i].sortID + "/name").GetComponent<UILabel> ().text = string.Format ("{1}k - {0}",pointers [i].name, Math.Round(pointers [i].sortK / 10f,1));
		}
		// The player's own mini-map marker is hidden while the player is the king.
		transform.Find ("mini/mymini").gameObject.SetActive((kingid != DataEnvironment.m_instance.ControlPlayer.Id));
		transform.Find ("mini/king").gameObject.SetActive(true);
		// Coordinates arrive in hundredths, e.g. (1500, -300) places the marker target at (15,
		// -3).
		kingGO.transform.position = new Vector3 (kingx, kingy) / 100f;
	}
    #endregion

    public void AutoFire() {
        PlayControl pc = DataEnvironment.m_instance.ControlPlayer;
        // Cycles 0, 1, 2, 0; setting 2 shows the AUTOSPIN label, the others AUTOFIRE.
        pc.m_autoSetting = (byte)((pc.m_autoSetting + 1) % 3);

        transform.Find("auto").GetComponent<UISprite>().color = AutoColors[pc.m_autoSetting];
        transform.Find("auto/text").GetComponent<UILabel>().text = pc.m_autoSetting == 2 ? ScriptLocalization.AUTOSPIN : ScriptLocalization.AUTOFIRE;
    }
}
