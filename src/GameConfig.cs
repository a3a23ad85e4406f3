/*
 * Holds the game's shared constants and a few mutable statics in one class. Nested classes and
 * enums group index slots, status codes, color tags and currency ids, while the top-level fields
 * carry network, input, layer, camera, skill, effect, sound, scene and camp values. Nothing here
 * computes anything except Log, which puts a prefix on a message before writing it to the Unity
 * console. Other code reads these values directly, as GlobalManage does with DEFAULE_MODLE and
 * VERSION_CODE. The public static fields that are not const are process-wide state that any caller
 * can overwrite.
 */
using ArabicSupport;
using UnityEngine;

public class GameConfig
{
	/// <summary>
	/// Index slots for two families of per-object marks. SELF_MARK_* runs from 0 through 30 and
	/// AROUND_MARK_* from 0 through 29, each with no gaps or repeats. Each count constant therefore
	/// equals the highest index plus one: 30 + 1 = 31 for NUM_SELF_MARK and 29 + 1 = 30 for
	/// NUM_AROUND_FIELD_MARK.
	/// </summary>
	public class SpriteConstant
	{
		/// <summary>
		/// Keep this count in step with the slots below. A new slot at index 31 needs the count
		/// raised to 32, so that it still spans every index.
		/// </summary>
		public const int NUM_SELF_MARK = 31;

		public const int SELF_MARK_EXP = 0;

		public const int SELF_MARK_NEXT_LEVEL_EXP = 1;

		public const int SELF_MARK_GAME_COIN = 2;

		public const int SELF_MARK_HOLD = 3;

		public const int SELF_MARK_STUN = 4;

		public const int SELF_MARK_SILENT = 5;

		public const int SELF_MARK_TURNED = 6;

		public const int SELF_MARK_DEFENCE = 7;

		public const int SELF_MARK_RESISTANCE = 8;

		public const int SELF_MARK_CRITICAL_HIT = 9;

		public const int SELF_MARK_OPENEDAURASKILLED = 10;

		public const int SELF_MARK_GAME_TYPE = 11;

		public const int SELF_MARK_CAMP = 12;

		public const int SELF_MARK_ENERGY = 13;

		public const int SELF_MARK_TOTAL_ENERGY = 14;

		public const int SELF_MARK_TEMP_ENEMY_PLAYERID = 15;

		public const int SELF_MARK_FIRM = 16;

		public const int SELF_MARK_KILLING = 17;

		public const int SELF_MARK_DAMAGE = 18;

		public const int SELF_MARK_MAG_DAMAGE = 19;

		public const int SELF_MARK_ATTACK_FPS = 20;

		public const int SELF_MARK_TOWR_ID = 21;

		public const int SELF_MARK_TOWER_STATE = 22;

		public const int SELF_MARK_CD_REDUCE = 23;

		public const int SELF_MARK_KILLHERO = 24;

		public const int SELF_MARK_KILLED = 25;

		public const int SELF_MARK_ASSIT = 26;

		public const int SELF_MARK_KILLMONSTER = 27;

		public const int SELF_MARK_CD_CUTOFF = 28;

		public const int SELF_MARK_TAUNT = 29;

		public const int SELF_MARK_SKILLCD = 30;

		/// <summary>
		/// Both around-mark counts are 30, matching AROUND_MARK_DEAD through AROUND_MARK_MP_COLOR.
		/// The monster variant carries the same value, not a shorter range.
		/// </summary>
		public const int NUM_AROUND_FIELD_MARK = 30;

		public const int NUM_AROUND_FIELD_MARK_MONSTER = 30;

		public const int AROUND_MARK_DEAD = 0;

		public const int AROUND_MARK_CONNECT_PLAYER_ID = 1;

		public const int AROUND_MARK_AURA = 2;

		public const int AROUND_MARK_ENCLOSE_EFFECT = 3;

		public const int AROUND_MARK_HEAD_EFFECT = 4;

		public const int AROUND_MARK_HP = 5;

		public const int AROUND_MARK_TOTAL_HP = 6;

		public const int AROUND_MARK_INVISIBLE = 7;

		public const int AROUND_MARK_JUMP = 8;

		public const int AROUND_MARK_DIRECTION = 9;

		public const int AROUND_MARK_FORCE = 10;

		public const int AROUND_MARK_COLLIE_BULLET_ID = 11;

		public const int AROUND_MARK_LEVEL = 12;

		public const int AROUND_MARK_TRANSFORM_TYPE = 13;

		public const int AROUND_MARK_ENHANCE_EFFECT = 14;

		public const int AROUND_MARK_BULLET_SPEED = 15;

		public const int AROUND_MARK_TOTAL_MP = 16;

		public const int AROUND_MARK_TANK_FACE = 17;

		public const int AROUND_MARK_DISAPPEAR = 18;

		public const int AROUND_MARK_SECOND_ATTACK_MOTION = 19;

		public const int AROUND_MARK_SECOND_RUN = 20;

		public const int AROUND_MARK_WEAPON_EFFECT = 21;

		public const int AROUND_MARK_HAND_EFFECT = 22;

		public const int AROUND_MARK_EXP = 23;

		public const int AROUND_MARK_NEXTLEVEL_EXP = 24;

		public const int AROUND_MARK_TOTAL_HP_MISC = 25;

		public const int AROUND_MARK_HAND_EFFECT2 = 26;

		public const int AROUND_MARK_AURA2 = 27;

		public const int AROUND_MARK_HEAD_EFFECT2 = 28;

		public const int AROUND_MARK_MP_COLOR = 29;
	}

	/// <summary>
	/// Tower states are consecutive bytes from 0 to 3, so a switch on them has four values to
	/// cover.
	/// </summary>
	public class Tower_Status
	{
		public const byte STATE_IGNORE = 0;

		public const byte STATE_SAFE = 1;

		public const byte STATE_WARN = 2;

		public const byte STATE_LOCK = 3;
	}

	/// <summary>
	/// Text color markup. A colored span is built as an opening tag, then the text, then
	/// COLOR_STR_END. For example, COLOR_STR_GREEN + "Ready" + COLOR_STR_END gives
	/// "[00ff00]Ready[-]".
	/// </summary>
	public class USED_COLOR
	{
		public const string COLOR_STR_GRAY = "[808a87]";

		public const string COLOR_STR_WHITE = "[ffffff]";

		public const string COLOR_STR_GREEN = "[00ff00]";

		public const string COLOR_STR_BLUE = "[00bbf6]";

		public const string COLOR_STR_END = "[-]";

		/// <summary>
		/// These Color values are static readonly, so the fields can't be reassigned. The
		/// three-argument constructor used below sets alpha to 1.
		/// </summary>
		public static readonly Color HURT_WHITE = new Color(0.85f, 0.85f, 0.85f, 1f);

		public static readonly Color ENEMY_RED = new Color(1f, 0f, 0f, 0f);

		public static readonly Color MINI_FRIEND_GREEN = new Color(0f, 1f, 0f);

		public static readonly Color MINI_ENEMY_RED = new Color(1f, 0f, 0f);
	}

	/// <summary>
	/// Currency ids are bytes. GOLD_STR and JADE_STR are the same ids as text: "0" for GOLD = 0 and
	/// "1" for JADE = 1. Edit each byte and its string together so they keep matching.
	/// </summary>
	public class Coin
	{
		public const byte GOLD = 0;

		public const byte JADE = 1;

		public const byte GAME_COIN = 2;

		public const string GOLD_STR = "0";

		public const string JADE_STR = "1";
	}

	/// <summary>
	/// The explicit values replace the default numbering. NormalAttack is 1 and Skill_01 is 7, and
	/// each later member adds one, so Skill_02 = 8, Skill_03 = 9 and Skill_04 = 10.
	/// </summary>
	public enum Animation_Type
	{
		NormalAttack = 1,
		Skill_01 = 7,
		Skill_02,
		Skill_03,
		Skill_04
	}

	/// <summary>
	/// COMMON_GAME is -1 and the next three members continue from it: PVE_GAME = 0, PVP_GAME = 1
	/// and GVG_GAME = 2. NANMAN_GAME jumps to 10.
	/// </summary>
	public enum BattleField_Type
	{
		COMMON_GAME = -1,
		PVE_GAME,
		PVP_GAME,
		GVG_GAME,
		NANMAN_GAME = 10
	}

	/// <summary>
	/// All is 0, and the six members after it take 1 through 6 in declaration order. Inserting a
	/// member shifts every later value.
	/// </summary>
	public enum Hero_Type
	{
		All,
		战士,
		法师,
		射手,
		坦克,
		刺客,
		辅助
	}

	/// <summary>
	/// This enum and the ones after it take implicit values from 0 upward in declaration order.
	/// Reordering their members changes any value that is stored or sent as a number.
	/// </summary>
	public enum Knapsack_Type
	{
		KNAPSACK,
		DEPOT
	}

	public enum LivingObject_Status
	{
		IDLE,
		MOVING,
		ATTACK,
		DEAD
	}

	public enum LivingObject_Type
	{
		Monster,
		Hero
	}

	public enum NPC_NoteType
	{
		NPC_NOTE_DELIVERABLE,
		NPC_NOTE_RECEIVABLE,
		NPC_NOTE_RECEIVABLE_LOOP,
		NPC_NOTE_RECEIVED,
		NPC_NOTE_NONE
	}

	public enum NPC_Type
	{
		TYPE_GATHER,
		TYPE_RESOURCE,
		TYPE_VASE,
		TYPE_TRANSFER,
		TYPE_BATTLE,
		TYPE_REPOSITORY,
		TYPE_SHOP,
		TYPE_GANG,
		TYPE_LIVE_SKILL,
		TYPE_PACKAGE,
		TYPE_COMPLEX,
		TYPE_AUCTION,
		TYPE_EXCHANGE,
		TYPE_FUNC,
		TYPE_BUFF,
		TYPE_EVENT,
		TYPE_QNA,
		TYPE_GANG_WAR
	}

	public enum Task_Status
	{
		RECEIVED,
		DELIVERABLE,
		FAILURE
	}

	public enum Task_Type
	{
		TYPE_ONCE,
		TYPE_DAILY,
		TYPE_LOOP,
		TYPE_RUNNING,
		TYPE_SPECIAL
	}

	/// <summary>
	/// Ticks per second. At 25 ticks, one tick lasts 1000 / 25 = 40 ms.
	/// </summary>
	public const int FPS = 25;

	/// <summary>
	/// GlobalManage.InitData sends this in its client notice once the center server connection is
	/// made.
	/// </summary>
	public const string VERSION_CODE = "0.4.1";

	public const string publisher = "taptap";

	public const byte GAMEID = 1;

	/// <summary>
	/// String keys for locally saved values. Renaming one means lookups no longer find data that
	/// was saved under the old key.
	/// </summary>
	public const string PP_NAME = "diepName";

	public const string PP_NATION = "diepNationCode";

	public const string PP_BEST = "diepBest";

	public const string PP_3RD_PASSPORT = "3rdPass";

	/// <summary>
	/// Channel ids. The user list and the pay list both use 36, so know which list a value came
	/// from before comparing it.
	/// </summary>
	public const int USER_CHANNEL_OFFICIAL = 1;

	public const int USER_CHANNEL_FACEBOOK = 35;

	public const int USER_CHANNEL_WECHAT = 36;

	public const int PAY_CHANNEL_GOOGLE_IAB = 27;

	public const int PAY_CHANNEL_WECHAT = 36;

	public const bool DEBUG = true;

	/// <summary>
	/// Prefix that Log writes in front of every message.
	/// </summary>
	public const string DEBUG_MSG = "diep debugging =========> ";

	public const int SERVER_HEARTBEAT_PER_SEC = 5;

	public const int MAX_LEVEL = 18;

	public const int JOYSTICK_TARGET_DIS = 20;

	public const int JOYSTICK_KEEP_TIME = 4;

	/// <summary>
	/// Seconds between movement messages. A 0.2 s spacing gives five per second.
	/// </summary>
	public const float MOVE_MSG_INTERVAL = 0.2f;

	public const bool SHOWEVERYTHING = false;

	public const int REPLAY_FINISH_REQ_TYPE = 20489;

	public const float DOWNLOAD_REPLAY_INTERVAL = 30f;

	/// <summary>
	/// LAYER_UI and m_uilayer both hold 5, which is Unity's built-in UI layer. Layer_Default below
	/// holds 0, Unity's Default layer.
	/// </summary>
	public const int LAYER_MAIN_PLAYER = 10;

	public const int LAYER_UI = 5;

	public const int LAYER_GROUND = 8;

	public const int LAYER_GAMEOBJECT = 9;

	public const float m_zoom_pos = 100f;

	public const float m_zoom_percent = 100f;

	public const float m_zoom_second = 1000f;

	public const float m_high = 1f;

	public const int m_GCD = 125;

	public const int VIEW_DISTANCE = 20;

	public const float m_rayDistance = 5000f;

	public const float m_joystickForward = 3f;

	public const int m_uilayer = 5;

	public const int m_avatarArrayLength = 4;

	public const int m_selectCameraFov = 28;

	public const int m_usualCameraFov = 12;

	public const int m_moveCameraFov = 60;

	public const bool IsPrintNetworkInfo = true;

	public const int m_normalAttack = 1;

	public const int NormalAttackIndex = -1;

	public const int SummonerSkillIndex = 4;

	public const int deadIndex = 4;

	public const string AttackPoint = "AP";

	public const string HurtPoint = "HurtPoint";

	/// <summary>
	/// Mode and map ids use -1 for the default. GlobalManage.m_CurrentGameMode starts at
	/// DEFAULE_MODLE, and its offline request sends whatever value that field holds at the time.
	/// </summary>
	public const short DEFAULE_MODLE = -1;

	public const short PVP_MODLE = 0;

	public const short PVE_MODLE = 1;

	public const short DIEP_FFA = 10;

	public const short DIEPIO_TEAM = 11;

	public const short DIEPIO_DOMINATION = 12;

	public const short DIEPIO_MOTHERSHIP = 13;

	public const short MAP_DEFAULT = -1;

	public const short MAP_CRYABSS = 0;

	public const short MAP_TWISTED_JUNGLE = 1;

	public const int DefaultModel = -1;

	/// <summary>
	/// PREFAB_TOWER_RANGE_1 to PREFAB_TOWER_RANGE_3 are this key followed by 1, 2 and 3.
	/// </summary>
	public const string TowerAttackRangeKey = "TowerAttackRange";

	public const float AttackRangDelta = 1.3f;

	/// <summary>
	/// Results of a fire attempt. FIRE_OK is 0, FIRE_UNKOWN is -1, and 1 to 9 are distinct results
	/// other than OK.
	/// </summary>
	public const int FIRE_UNKOWN = -1;

	public const int FIRE_OK = 0;

	public const int FIRE_MP_NO_ENOUGH = 1;

	public const int FIRE_IN_CD = 2;

	public const int FIRE_IN_SAFE_MAP = 3;

	public const int FIRE_PLAYER_DEAD = 4;

	public const int FIRE_PLAYER_STUN = 5;

	public const int FIRE_WEAPON_HOT = 6;

	public const int FIRE_TARGET_MISS = 7;

	public const int FIRE_CAMP_WRONG = 8;

	public const int FIRE_SKILL_NO_LEARN = 9;

	/// <summary>
	/// Skill shape codes run from 1 to 6. The ACTIVE, PASSIVE and AURO kind codes that follow run
	/// from 0 to 2, so the two sets overlap in value and must not be mixed.
	/// </summary>
	public const int VerticalEffectSkill = 1;

	public const int TrackEffectSkill = 2;

	public const int LineEffectSkill = 3;

	public const int ChangePositionSkill = 4;

	public const int RangeSkill = 5;

	public const int SelfSkill = 6;

	public const int ACTIVE_SKILL = 0;

	public const int PASSIVE_SKILL = 1;

	public const int AURO_SKILL = 2;

	/// <summary>
	/// GlobalManage passes a literal 0 as the second argument of its offline request, which is the
	/// same value as NoramlOffLine.
	/// </summary>
	public const byte NoramlOffLine = 0;

	public const byte SwithcRoleOffLine = 1;

	public const byte CRYSTAL = 0;

	public const byte SMALL_CRISTAL = 3;

	public const byte TOWER = 5;

	public const byte SOILDER = 10;

	public const sbyte INVISIBLE_NEGTIVE = 0;

	public const sbyte INVISIBLE_TRANPARENT = 1;

	public const sbyte INVISIBLE_TOTALLY = 2;

	/// <summary>
	/// Effect type names. Some effect ids below are one of these names with a number appended. For
	/// example, KILL_GOLD_EFFECT is EFFECT_TARGETEFFECTSUMMONED + "23", and EFFECT_AURA_LEVELUP is
	/// EFFECT_AURA + "17".
	/// </summary>
	public const string EFFECT_MOVINGEFFECTSUMMONED = "MOVINGEFFECTSUMMONED";

	public const string EFFECT_VERTICALEFFEACTSUMMONED = "VERTICALEFFEACTSUMMONED";

	public const string EFFECT_MOTIONGFX = "MOTIONGFX";

	public const string EFFECT_SPRITE = "SPRITE";

	public const string EFFECT_AURA = "AURA";

	public const string EFFECT_ENCLOSE = "ENCLOSE";

	public const string EFFECT_ENTITYSUMMONED = "ENTITYSUMMONED";

	public const string EFFECT_HEADTOP = "HEADTOP";

	public const string EFFECT_ENHANCE = "ENHANCE";

	public const string EFFECT_PARTICLE = "PARTICLE";

	public const string EFFECT_OTHER = "OTHER";

	public const string EFFECT_TARGETEFFECTSUMMONED = "TARGETEFFECTSUMMONED";

	public const string EFFECT_WEAPON = "WEAPON";

	public const string EFFECT_HAND = "HAND";

	public const int EFFECT_TowerExplosion = 5;

	public const string KILL_GOLD_EFFECT = "TARGETEFFECTSUMMONED23";

	public const string EFFECT_AURA_LEVELUP = "AURA17";

	public const string PREFAB_SELECT = "EFFECT_SELECT";

	public const string PREFAB_SKILL_RANGE = "SkillRange";

	public const string PREFAB_TOWER_RANGE_1 = "TowerAttackRange1";

	public const string PREFAB_TOWER_RANGE_2 = "TowerAttackRange2";

	public const string PREFAB_TOWER_RANGE_3 = "TowerAttackRange3";

	public const string PREFAB_GROUND_EFFECT = "GroundEffect";

	public const string PREFAB_AREA_EFFECT = "GroundAreaEffect";

	public const string PREFAB_ARROW_EFFECT = "GroundArrowEffect";

	public const float Magnitude = 0.3f;

	public const string PlayerUserName = "UserName";

	public const string PlayerUserPassword = "UserPassword";

	public const int HudType_Friend = 1;

	public const int HudType_Enemy = 2;

	public const string Sound_CommonMeleeAttack = "CommonMeleeAttack";

	public const string Sound_CommonRangeAttack = "CommonRangeAttack";

	public const string Sound_MonsterCommonMeleeAttack = "MonsterCommonMeleeAttack";

	public const string Sound_MonsterCommonRangeAttack = "MonsterCommonRangeAttack";

	public const string Sound_MonsterBallRangeAttack = "MonsterBallRangeAttack";

	public const string Sound_MonsterArrowRangeAttack = "MonsterArrowRangeAttack";

	public const string Sound_MonsterTowerAttack = "MonsterTowerAttack";

	public const string Sound_MonsterPassiveStunAttack = "MonsterPassiveStunAttack";

	public const string Sound_GarenCommonMeleeAttack = "garen_basicattack";

	public const string Sound_Garen_Q = "garen_q1";

	public const string Sound_Garen_W = "garen_w1";

	public const string Sound_Garen_E = "garen_e1";

	public const string Sound_Garen_R = "garen_R";

	public const string Sound_FortuneCommonRangeAttack = "fortune_basicattack";

	public const string Sound_Fortune_Q = "fortune_q1";

	public const string Sound_Fortune_W = "fortune_w1";

	public const string Sound_Fortune_E = "fortune_e1";

	public const string Sound_Fortune_R = "fortune_r1";

	public const string Sound_AnnieCommonRangeAttack = "annie_basicatk2";

	public const string Sound_Annie_Q = "annie_q1";

	public const string Sound_Annie_W = "annie_w1";

	public const string Sound_Annie_E = "annie_e1";

	public const string Sound_Annie_R = "annie_r";

	public const string Scence_SplashScence = "splashScence";

	public const string Scence_LoadingScence = "loadingScene";

	public const string Scence_LoginScence = "loginScene";

	public const string Scence_CryAbyss = "cryAbyssScene";

	public const int Layer_Default = 0;

	/// <summary>
	/// Camps are signed bytes so that CAMP_NONE can be -1. TargetChoose.HasTarget compares Camp
	/// values to decide whether a selection counts as a target.
	/// </summary>
	public const sbyte CAMP_NONE = -1;

	public const sbyte CAMP_NATURAL = 0;

	public const sbyte CAMP_ATTACK = 1;

	public const sbyte CAMP_DEFEND = 2;

	/// <summary>
	/// DAMAGE_HURT through HP_RECOVER share one numbering, from 0 to 5.
	/// </summary>
	public const int DAMAGE_HURT = 0;

	public const int MAG_HURT = 1;

	public const int REAL_HURT = 2;

	public const int EXP = 3;

	public const int GOLD = 4;

	public const int HP_RECOVER = 5;

	public const int MESSAGE = 4;

	/// <summary>
	/// Held as a decimal so that scaling by a million keeps base-ten digits exact. For example,
	/// 2990000m / MICRO is exactly 2.99m.
	/// </summary>
	public static readonly decimal MICRO = 1000000m;

	/// <summary>
	/// These statics are not constants. Any caller can change them, and every reader sees the
	/// change.
	/// </summary>
	public static bool IsFirstLogin = false;

	public static string GameConfigTmp = string.Empty;

	public static string GameConfigSend = string.Empty;

	public static string GameConfigReceive = string.Empty;

	public static string GameConfigRelease = string.Empty;

	public static string lastSendMsgType = string.Empty;

	public static bool IsEnableJoystick = false;

	public static string clientRecLive = "liv";

	public static float FLOOR_Y = 0.1f;

	public static bool IsRunToAttack = false;

	public static bool IsShowWaitingPanel = false;

	/// <summary>
	/// The selection scale is 1.2 against the normal 1, which is 20 percent larger on every axis.
	/// Neither field is readonly, so any caller can reassign them.
	/// </summary>
	public static Vector3 SELECT_TARGET_SCALE = new Vector3(1.2f, 1.2f, 1.2f);

	public static Vector3 NORMAL_SCALE = new Vector3(1f, 1f, 1f);

	public static string GA_B_ITEMTYPE_GOLDCOIN = "goldCoin";

	public static string GA_B_CARTTYPE_GOOGLE = "googleIAB";

	public static string GA_B_CARTTYPE_WECHAT = "wechat";

	/// <summary>
	/// Writes to the Unity console with DEBUG_MSG in front. For example, Log("ready") prints "diep
	/// debugging =========&gt; ready".
	/// </summary>
	public static void Log(string msg)
	{
		Debug.Log(DEBUG_MSG + msg);
	}
}
