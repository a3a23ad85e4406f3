/*
 * Holds the per-session state of the game as a scene singleton: login and team fields, the server
 * table, the equipment list, scene parent objects, joysticks, the controlled player and a set of
 * managers. Awake publishes the instance and Start builds the ResourceManager singleton, so other
 * code reaches everything through DataEnvironment.m_instance once both have run. Most manager
 * getters create their object on first read. CleanGameData clears the living-object managers and
 * nulls the per-game fields, so the next game's reads start from fresh objects.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using Level;
using PathologicalGames;

public class DataEnvironment : MonoBehaviour
{
    #region game data public and defines

    /// <summary>
    /// Sentinel passed to GetServer to ask for any server in a usable state instead of a specific
    /// id.
    /// </summary>
    private const short ANY_SERVER_ID = -1;
    [HideInInspector]
    public String userName = String.Empty;
    [HideInInspector]
    public String userPwd = String.Empty;
    [HideInInspector]
    public string currentTeamCode = String.Empty;
    [HideInInspector]
    public string uniqueTeamCode = String.Empty;


    public EasyJoystick MoveJoyStick
    {
        get;
        set;
    }
    public EasyJoystick DirectJoyStick
    {
        get;
        set;
    }
    public GameObject SummonedMonsterParent
    {
        get;
        set;
    }
    public GameObject MonsterParent
    {
        get;
        set;
    }
    public GameObject BulletParent
    {
        get;
        set;
    }
    public GameObject DiepMap
    {
        get;
        set;
    }
    public GameObject NPCParent
    {
        get;
        set;
    }
    public GameObject HookParent
    {
        get;
        set;
    }
    public GameObject InvisibleHookParent
    {
        get;
        set;
    }
    public PlayControl ControlPlayer
    {
        get;
        set;
    }
    public byte[] replayData
    {
        get;
        set;
    }
    public int bestScore
    {
        get;
        set;
    }


    /// <summary>
    /// Resets the scene between games. The three Clear calls go through the lazy getters, so a
    /// manager that was never created is created, cleared and then dropped below.
    /// m_ActiveSkillAgent and m_SkillEffectAgent must be assigned, since their coroutines are
    /// stopped here.
    /// </summary>
    public void CleanGameData()
    {
        PlayerManager.ClearLivingManager();

        MonsterManager.ClearLivingManager();

        SummonedManager.ClearLivingManager();

        MainMenu.DestroyAllChildren(this.HookParent.transform);

        m_ActiveSkillAgent.StopAllCoroutines();
        m_SkillEffectAgent.StopAllCoroutines();

        Camera.main.GetComponent<CSmoothFollow>().CleanGameData();

        // The child count is read once before the loop, and each pass stops whatever bullet is at
        // index 0 at that moment; with three bullets, for example, it makes three calls.
        for (int childCount = BulletParent.transform.childCount, index = 0; index < childCount; index++)
        {
            ResourceManager.StopParticle(BulletParent.transform.GetChild(0), true);
        }

        // Nulling these backing fields makes the next read of PlayerManager, MonsterManager,
        // SummonedManager, NpcManager, MapManage or Location build a new empty object. The
        // article, clothing, task, battlefield, skill and camera-shake managers are not reset here
        // and carry over between games.
        m_playerManager = null;
        m_monsterManager = null;
        m_summonedManager = null;
        m_npcManager = null;
        m_mapManage = null;
        MoveJoyStick = null;
        ControlPlayer = null;

        m_Location = null;
    }

    public bool clientUptoDatetoPlay { get; set; }

    public LoLEquipment[] allEquipments{get;set;}


    /// <summary>
    /// With ANY_SERVER_ID it returns the first server, in the dictionary's enumeration order, whose
    /// state is below 2, or null if none qualifies. Any other id returns its entry, or null when
    /// serversMap lacks it. For example, states 2, 1, 0 in enumeration order return the second
    /// server.
    /// </summary>
    public GameServerPojo GetServer(short serverID)
    {
        if (serverID == ANY_SERVER_ID)
        {
            foreach (GameServerPojo gameServer in serversMap.Values)
            {
                if (gameServer.getState() < 2)
                {
                    return gameServer;
                }
            }
            return null;
        }
        if (!serversMap.ContainsKey(serverID))
        {
            return null;
        }
        return serversMap[serverID];
    }

    public Dictionary<short, GameServerPojo> serversMap;
    #endregion

    #region data environment
    public static DataEnvironment m_instance;
    LivingObjectManager m_playerManager;
    LivingObjectManager m_monsterManager;
    LivingObjectManager m_summonedManager;

    NpcManager m_npcManager;
    MapManage m_mapManage;

    Location m_Location;
    /// <summary>
    /// Publishes this component before any Start runs, so other objects' Start methods can rely on
    /// m_instance.
    /// </summary>
    private void Awake()
    {
        m_instance = this;
    }
    /// <summary>
    /// The ResourceManager constructor looks up the named spawn pool, so that pool must be
    /// registered by now. EffectManager.Init needs this step done first, because it creates pools
    /// through ResourceManager.m_instance.
    /// </summary>
    private void Start()
    {
        ResourceManager.m_instance = new ResourceManager();
    }

    public Boolean isFirstTouchSelector
    {
        get;
        set;
    }

    /// <summary>
    /// Linear search by icon id that falls back to the first equipment when no icon matches. For
    /// example, icon 9 with no match returns allEquipments[0], so the array must be set and
    /// non-empty.
    /// </summary>
    public LoLEquipment GetEquipmentByIcon(byte iconID)
    {
        for (int i = 0; i < allEquipments.Length; i++)
        {
            if (allEquipments[i].m_icon == iconID)
            {
                return allEquipments[i];
            }
        }
        return allEquipments[0];
    }
    #endregion

    #region Known by environment
    /// <summary>
    /// The manager getters below share one pattern: the first read creates the object, and
    /// assigning null through the setter makes the next read create a new one.
    /// </summary>
    public LivingObjectManager PlayerManager
    {
        get
        {
            if (m_playerManager == null)
            {
                m_playerManager = new LivingObjectManager();
            }
            return m_playerManager;
        }
        set
        {
            m_playerManager = value;
        }
    }

    public LivingObjectManager MonsterManager
    {
        get
        {
            if (m_monsterManager == null)
            {
                m_monsterManager = new LivingObjectManager();
            }
            return m_monsterManager;
        }
        set
        {
            m_monsterManager = value;
        }
    }

    public LivingObjectManager SummonedManager
    {
        get
        {
            if (m_summonedManager == null)
            {
                m_summonedManager = new LivingObjectManager();
            }
            return m_summonedManager;
        }
        set
        {
            m_summonedManager = value;
        }
    }

    public NpcManager NpcManager
    {
        get
        {
            if (m_npcManager == null)
            {
                m_npcManager = new NpcManager();
            }
            return m_npcManager;
        }
        set
        {
            m_npcManager = value;
        }
    }

    public MapManage MapManage
    {
        get
        {
            if (m_mapManage == null)
            {
                m_mapManage = new MapManage();
            }
            return m_mapManage;
        }
        set
        {
            m_mapManage = value;
        }
    }

    ArticleManager m_articleManage;
    public ArticleManager ArticleManage
    {
        get
        {
            if (m_articleManage == null)
            {
                m_articleManage = new ArticleManager();
            }
            return m_articleManage;
        }
        set
        {
            m_articleManage = value;
        }
    }

    ClothingManage m_clothingManage;
    public ClothingManage ClothingManage
    {
        get
        {
            if (m_clothingManage == null)
            {
                m_clothingManage = new ClothingManage();
            }
            return m_clothingManage;
        }
        set
        {
            m_clothingManage = value;
        }
    }

    /// <summary>
    /// Serialized, so an Inspector assignment is used as is; the getter creates one only when the
    /// field is empty.
    /// </summary>
    [SerializeField]
    SelectEffectManager m_SelectEffect;
    public SelectEffectManager SelectEffectManager
    {
        get
        {
            if (m_SelectEffect == null)
            {
                m_SelectEffect = new SelectEffectManager();
            }
            return m_SelectEffect;
        }
        set
        {
            m_SelectEffect = value;
        }
    }


    #region Task
    TaskManager m_TaskManager;
    public TaskManager TaskManager
    {
        get
        {
            if (m_TaskManager == null)
            {
                m_TaskManager = new TaskManager();
            }
            return m_TaskManager;
        }
        set
        {
            m_TaskManager = value;
        }
    }

    TaskAgent m_TaskAgent;
    public TaskAgent TaskAgent
    {
        get
        {
            if (m_TaskAgent == null)
            {
                m_TaskAgent = new TaskAgent();
            }
            return m_TaskAgent;
        }
        set
        {
            m_TaskAgent = value;
        }
    }
    #endregion

    #region BattleField
    BattleFieldManage m_BattleFieldManage;
    public BattleFieldManage BattleFieldManage
    {
        get
        {
            if (m_BattleFieldManage == null)
            {
                m_BattleFieldManage = new BattleFieldManage();
            }
            return m_BattleFieldManage;
        }
        set
        {
            m_BattleFieldManage = value;
        }
    }
    #endregion
    #region Skill

    ActiveSkillManager m_ActiveSkillManager;
    public ActiveSkillManager ActiveSkillManager
    {
        get
        {
            if (m_ActiveSkillManager == null)
            {
                m_ActiveSkillManager = new ActiveSkillManager();
            }
            return m_ActiveSkillManager;
        }
        set
        {
            m_ActiveSkillManager = value;
        }
    }

    /// <summary>
    /// Unlike the other getters, this one never creates an instance and returns whatever was
    /// assigned, possibly null.
    /// </summary>
    [SerializeField]
    SkillEffectAgent m_SkillEffectAgent;
    public SkillEffectAgent SkillEffectAgent
    {
        get
        {
            return m_SkillEffectAgent;
        }
        set
        {
            m_SkillEffectAgent = value;
        }
    }
    public ActiveSkillAgent m_ActiveSkillAgent;
    #endregion


    public Location Location
    {
        get
        {
            if (m_Location == null)
            {
                m_Location = new Location();
            }
            return m_Location;
        }
        set
        {
            m_Location = value;
        }
    }
    #endregion

    #region Summoner

    public Summoner Summoner;
    #endregion

    public string replayName
    {
        get;
        set;
    }

    CameraShakeManager m_CameraShakeManager;
    public CameraShakeManager CameraShakeManager
    {
        get
        {
            if (m_CameraShakeManager == null)
            {
                m_CameraShakeManager = new CameraShakeManager();
            }
            return m_CameraShakeManager;
        }
        set
        {
            m_CameraShakeManager = value;
        }
    }


    /// <summary>
    /// Writes one log line with no separators between components; for example, name "p" and (1, 2,
    /// 3) give "p= x:1y=2z=3".
    /// </summary>
    public void DebugPostionInfo(Vector3 position, string name = "")
    {
        Debug.Log(name + "= x:" + position.x + "y=" + position.y + "z=" + position.z);
    }


    [HideInInspector]
    public sbyte[] availAds;
    [HideInInspector]
    public string userID;


    [HideInInspector]
    public bool newPassport = false;

    #region 微信分享

    [HideInInspector]
    public string shareURL = "http://download.example/app";

    [HideInInspector]
    public YYM.WeChatPluginScript m_wechatloginshare;

    [HideInInspector]
    public bool m_isWeChatInstalled = false;
    [HideInInspector]
    public bool m_isPaySupported = false;

    #endregion

    /// <summary>
    /// Runs on every enable. It initializes the WeChat pay plugin with the configured app id, then
    /// caches whether the app is installed and whether payment is supported, so the flags reflect
    /// the last enable.
    /// </summary>
    private void OnEnable()
    {
        YYM.WeChatPayPluginAndroid.Init(YYM.WeChatPluginSettings.AppID);
        m_isWeChatInstalled = YYM.WeChatPayPluginAndroid.IsWeChatInstalled();
        m_isPaySupported = YYM.WeChatPayPluginAndroid.IsPaySupported();


    }

    private void OnDisable()
    {
    }
}
