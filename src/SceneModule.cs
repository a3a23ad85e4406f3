/*
 * Applies game-server messages to the scene: it spawns, updates and removes players and monsters,
 * moves them along traces, plays skill and hit effects, keeps task, skill and battlefield data
 * current, and plays back recorded matches. State is shared through the static CurrentGameMode,
 * which picks between the server clock and the replay clock and between own-camp and raw-camp
 * HUDs, and through the managers held by DataEnvironment.m_instance. A location message calls
 * InitGame, and InitBattleGame runs once the player has loaded. For playback, Replay parses the
 * recorded bytes into a timeline, and FixedUpdate advances a millisecond clock and hands every
 * message that is due to GameMessageFactory.HandleMessage in batches. Further numbered chunks are
 * downloaded and appended while the last message read is not the finish message.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.IO;
using System.Net;
using System.Text;
using Assets.Scripts.Game.UI;
using System;
using Assets.Scripts.Game;
using Game.Config;

public class SceneModule : MonoBehaviour {
	/// <summary>
	/// Filled by SetAttackHeroList and SetDefendHeroList, joined by GetSelectHeroList, and turned
	/// into names for the effect filter in InitGame.
	/// </summary>
	public static List<int> attackHeroList = new List<int>();
	public static List<int> defendHeroList = new List<int>();
	public string currentMapName;
	/// <summary>
	/// FixedUpdate advances the replay only in REPLAY_PLAY. PlayOrPause switches only between PLAY
	/// and PAUSE, and ExitReplay goes back to NONE.
	/// </summary>
	public const int REPLAY_NONE=0, REPLAY_PLAY=1, REPLAY_PAUSE=2, REPLAY_FINISH=3;
	public const int GAME_MODE_BATTLE = 0, GAME_MODE_REPLAY = 1;
	/// <summary>
	/// Static so the static helpers SetMoveTrace and GetHudType can read it. Replay sets it to
	/// GAME_MODE_REPLAY and Handle_NEXT_LOCATION_REQ sets it back to GAME_MODE_BATTLE.
	/// </summary>
	private static int currentGameMode = GAME_MODE_BATTLE;
	private int replayStatus = REPLAY_NONE;
	/// <summary>
	/// Replay clock in milliseconds, on the same scale as the timeLine entries. It is static so
	/// SetMoveTrace can use it as "now" during playback.
	/// </summary>
	private static long replayTime = 0;
	public static int CurrentGameMode {
		get { return currentGameMode; }
		set { currentGameMode = value; }
	}
	/// <summary>
	/// timeLine[i] is the recorded timestamp of msgLine[i]; the two lists always grow together in
	/// PutReplayData.
	/// </summary>
	private List<long> timeLine;
	/// <summary>
	/// batchMsg is reused by every FixedUpdate tick to collect the messages that are due in that
	/// tick.
	/// </summary>
	private List<Message> msgLine, batchMsg;
	/// <summary>
	/// Index of the next message not yet dispatched; it keeps going across chunks because later
	/// chunks are appended to the same lists.
	/// </summary>
	private int curMsgIndex = 0;

	public static int currentShootPID = 0;
	/// <summary>
	/// Chunk number added to replayName when DownloadNextReplay builds its URL.
	/// </summary>
	public static int curReplayIndex = 0;
	public static string replayName;
	private int replaySpeedIndex = 0;
	/// <summary>
	/// Time.timeScale multipliers that SpeedUP cycles through.
	/// </summary>
	private static readonly int[] replaySpeed = new int[]{1, 2, 4, 6};

	/// <summary>
	/// For each trace, looks up the object by its target type and skips it if it is missing or
	/// dead. When the destination time has already passed, the object is snapped to the end point
	/// and set standing. Otherwise the object follows the path for the time that is left, converted
	/// from milliseconds to seconds.
	/// </summary>
	public static void SetMoveTrace(MoveTrace4Client[] traces, bool aroundchange = false) {
		for (int i = 0; i < traces.Length; i++) {
			MoveTrace4Client trace = traces[i];
			// Battle uses the server clock and replay uses the replay clock, so traces recorded in
			// a replay line up with playback time instead of wall time.
			long currentTimestamp = (CurrentGameMode == GAME_MODE_BATTLE) ? TimeHelp.GetServerCurrentTime() : SceneModule.replayTime;

			byte type = trace.Type;
			int id = trace.Id;
			LivingObject moveObj = null;
			float time = 0;			
			// Any other target type leaves moveObj null, and the null check below skips that
			// trace.
			switch (type) {
			case (byte)EnumTargetType.OwnRole:
				moveObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(id);
                break;
			case (byte)EnumTargetType.Monster:
			case (byte)EnumTargetType.Building:
				moveObj = DataEnvironment.m_instance.MonsterManager.GetLivingById(id);
				break;
			}
			if (moveObj == null || moveObj.Dead)
				continue;

			// Example: when now is 12000 and DestineTimestamp is 11500, the object is already past
			// its arrival time, so it is placed at the end point at once.
			if (currentTimestamp >= trace.DestineTimestamp) {
				moveObj.transform.position = trace.GetEndPoint();
				moveObj.SetStateStand(false);
			} else {
				// Example: when now is 10000 and DestineTimestamp is 11500, the path takes (11500
				// - 10000) / 1000 = 1.5 s.
				time = (trace.DestineTimestamp - currentTimestamp) / 1000.0f;
				moveObj.SetPath(trace, time);
			}
		}
	}

	/// <summary>
	/// Applies one visibility update in a fixed order: it removes the players that left, adds or
	/// refreshes the players that entered, removes the monsters that left, adds or refreshes the
	/// monsters that entered, fades out effects that left, and then handles the reconnect flag. The
	/// id arrays name objects leaving view, and the object arrays carry full data for objects
	/// entering.
	/// </summary>
	public static void AddAndRemoveLiving(PlayerRole[] enterPlayers, Monster[] enterMonsters, EffectSummoned[] effectSummoneds, short[] playerId, short[] monsterId, short[] effectID) {

		int index = -1;
		LivingObjectManager manager = DataEnvironment.m_instance.PlayerManager;
		for (int i = 0; i < playerId.Length; i++) {
			// The summoner is never removed by this path, even when its id is listed as leaving.
			if (playerId[i] == DataEnvironment.m_instance.Summoner.Id)
				continue;
			PlayerRole player = manager.GetLivingById(playerId[i]) as PlayerRole;
			
			// The career model child is hidden before removal so a reused object does not keep
			// showing the old model.
			if (player.gameObject.activeInHierarchy == true) {						
				player.transform.Find(player.tankFace.Key).gameObject.SetActive(false);
			}
			manager.RemoveAt(playerId[i]);
		}
		PlayerRole summoner = DataEnvironment.m_instance.Summoner;
		for (int i = 0; i < enterPlayers.Length; i++) {
			PlayerRole protoPlayer = enterPlayers[i];
			PlayerRole player = null;
			bool control = false;

			index = manager.IndexOf(protoPlayer.Id);
			// In battle, the summoner's own entry refreshes the ControlPlayer instead of creating
			// a new object, and control then drives the HUD, camp face and level. In replay the
			// summoner is handled like any other player.
			if ((protoPlayer.Id == summoner.Id) && CurrentGameMode == GAME_MODE_BATTLE) {
				player = DataEnvironment.m_instance.ControlPlayer;
				control = true;				
			} else if (index == -1) {
                GameObject playerObject = MappingManage.CreateGameObject((int)EnumTargetType.OwnRole, "0");
                player = playerObject.AddComponent<PlayerRole>();
				playerObject.layer = GameConfig.LAYER_GAMEOBJECT;
            }
			else {
				player = manager.GetLivingById(protoPlayer.Id) as PlayerRole;
			}

			player.ClearMove();
			player.Camp = protoPlayer.Camp;
			player.Id = protoPlayer.Id;
			player.LOLName = protoPlayer.LOLName;
			player.MyCareer = protoPlayer.MyCareer;
			player.NationCode = protoPlayer.NationCode;
			GlobalManage.m_globaManage.m_uiModule.CreateHeroHudInfo(player, GetHudType(player.Camp), control);

			// The career entry is chosen by MyCareer. Its Key names the child transform that holds
			// that career's model and weapon, and it is the prefix of the animation names, as in
			// Key + "Idle".
			player.tankFace = CareerManage.instance.Careers[player.MyCareer];
			Transform playerContent  = player.transform.Find(player.tankFace.Key);
			playerContent.gameObject.SetActive(true);

			player.weapon = playerContent.Find("weapon");

			player.SetTotalHp(protoPlayer.TotalHP);
			player.SetHp(protoPlayer.HP);
			// The server sends positions in hundredths, so X = 1250 places the player at 12.5.
			player.X = protoPlayer.X/100.0f;
			player.Y = protoPlayer.Y/100.0f;
			player.BulletID = protoPlayer.BulletID;
			player.transform.position = new Vector3(player.X, player.Y, 0);
			player.SetVelocity(protoPlayer.GetVelocity());
			player.transform.localScale = Vector3.one;
			player.Direction = protoPlayer.Direction;
			player.HurtRange = protoPlayer.HurtRange;
			player.transform.rotation = Quaternion.Euler(new Vector3(0, 0, protoPlayer.Direction));
            player.GetComponent<CharacterAnimation>().MyCrossFade(player.tankFace.Key + "Idle");

            manager.Add(player);

			// During playback the camera follows the player whose id equals currentShootPID, set
			// by Handle_REPLAY_LOCATION_REQ or CutCameraTarget.
			if ((CurrentGameMode == GAME_MODE_REPLAY) && (player.Id == currentShootPID)) {
					UnityEngine.Camera.main.GetComponent<CSmoothFollow>().target = player.transform;
					UnityEngine.Camera.main.GetComponent<CSmoothFollow>().StartFollow();
			}
			player.SetDead(protoPlayer.Dead, false);
			// The own-camp look is shown for the controlled player and for anyone in the
			// summoner's camp.
			player.ChangeCampFace(control || (player.Camp == DataEnvironment.m_instance.Summoner.Camp));
			if (control) {
				// The controlled player's level comes from the summoner's data, not from the
				// update.
				player.SetLevel(summoner.Level);
			} else {
				player.SetLevel(protoPlayer.Level);
			}
			player.Invisible = protoPlayer.Invisible;
			player.BulletSpeed = protoPlayer.BulletSpeed;
			player.SetTransformType(protoPlayer.TransformType);
		}

		for (int i = 0; i < monsterId.Length; i++) {
			DataEnvironment.m_instance.MonsterManager.RemoveAt(monsterId[i]);
		}

		AddOrChangeMonster(enterMonsters);

		//清除退出视野的effectIDs对应的ParticleSystem的loop属性，让他们播放完自己结束
		for (int i = 0; i < effectID.Length; i++) {
			// Effects are found as children of BulletParent named by their id. Ids with no such
			// child are ignored, and found ones stop with a 0.3 s fade instead of being destroyed
			// at once.
			var bulletParent = DataEnvironment.m_instance.BulletParent.transform;
			string objName = effectID[i].ToString();
			Transform bullet = bulletParent.Find(objName);
			if (bullet) {//寻找对应子弹
				ResourceManager.StopParticle(bullet, true, 0.3f);
			}
		}

		// This has to run after AddOrChangeMonster, which reads the same flag to mark each
		// refreshed monster, and the flag is cleared only once both managers have been told.
		if (GlobalManage.m_globaManage.GameClient.JustReconnected == true) {
			DataEnvironment.m_instance.MonsterManager.ReconnectAndStay();
			DataEnvironment.m_instance.SummonedManager.ReconnectAndStay();
			GlobalManage.m_globaManage.GameClient.JustReconnected = false;
		}
	}

	/// <summary>
	/// Builds a monster for each unknown id and sets up its name, parent, layer, spin and HUD. It
	/// then overwrites the live state (HP, position, rotation, velocity, level, bullet speed) for
	/// new and existing monsters alike.
	/// </summary>
	private static void AddOrChangeMonster(Monster[] enterMonsters) {
		int length = 0;
		int index = -1;
		length = enterMonsters.Length;
		for (int i = 0; i < length; i++) {
			Monster protoMonster = enterMonsters[i];
			Monster monster = null;
			index = DataEnvironment.m_instance.MonsterManager.IndexOf(protoMonster.Id);
			//处理怪物
			if (index == -1) {
                monster = MappingManage.CreateGameObject((int) EnumTargetType.Monster, "" + protoMonster.MonsterType).AddComponent<Monster>();
				monster.Id = protoMonster.Id;
				// Ids divisible by 3 spin at +10 and the rest at -10; for example id 6 gets +10
				// and id 7 gets -10.
				monster.GetComponent<RotateInLifeTime>().rotate = new Vector3(0, 0, (monster.Id % 3 == 0 ? 10 : -10));
				monster.Camp = protoMonster.Camp;
				monster.AttackRange = protoMonster.AttackRange;
				monster.name = "monster" + monster.Id;
				DataEnvironment.m_instance.MonsterManager.Add(monster);
				monster.transform.parent = DataEnvironment.m_instance.MonsterParent.transform;
				monster.gameObject.layer = GameConfig.LAYER_GAMEOBJECT;
				GlobalManage.m_globaManage.m_uiModule.CreateMonsterHud(monster, GetHudType(monster.Camp), false);
			}else { //处理已有怪物
				monster = DataEnvironment.m_instance.MonsterManager.GetLivingByIndex(index) as Monster;
			}
			
			monster.GetComponent<SpriteRenderer>().color = Color.white;
			monster.transform.localScale = Vector3.one;
			monster.SetTotalHp(protoMonster.TotalHP);
			monster.SetHp(protoMonster.HP);
            // The HUD shows only for damaged monsters: HP 80 of 100 shows it, and 100 of 100 hides
            // it.
            monster.m_hud.SetActive((monster.HP < monster.TotalHP));
            monster.SetDead(protoMonster.Dead, false);
			monster.transform.position = new Vector3(protoMonster.X /100.0f,protoMonster.Y/100.0f,0);
			monster.transform.rotation = Quaternion.Euler(new Vector3(0, 0, protoMonster.Direction));
			monster.X = protoMonster.X/100.0f;
			monster.Y = protoMonster.Y/100.0f;
			monster.SetVelocity(protoMonster.GetVelocity());
			monster.Direction = protoMonster.Direction;
			monster.ClearMove();
			// The flag is still set here because AddAndRemoveLiving clears it only after this
			// method returns.
			if (GlobalManage.m_globaManage.GameClient.JustReconnected == true) {
				monster.ReconnectAndStay = true;
			}
			monster.SetLevel(protoMonster.Level);
			monster.BulletSpeed = protoMonster.BulletSpeed;
		}
	}

	/// <summary>
	/// Prepares a location: it sets the map and stored Location, replaces ControlPlayer, and
	/// creates the effect manager and the parent objects that group scene objects, each only when
	/// it is missing.
	/// </summary>
	private void InitGame(Location location) {
        UnityEngine.Camera.main.GetComponent<DiepMapManager>().SetLocation(location);
		DataEnvironment.m_instance.Location = location;
		DataEnvironment.m_instance.ControlPlayer = new PlayControl();
		// Built only on the first call, so the hero-name filter comes from whatever hero lists
		// were set at that moment, and later locations keep it.
		if (EffectManager.m_instance == null) {
			EffectManager.m_instance = new EffectManager();
			EffectManager.m_instance.SetFilter(GetSelectHeroName());
			EffectManager.m_instance.Init();
		}
		if (!DataEnvironment.m_instance.MonsterParent) {
			GameObject monsterParent = new GameObject();
			monsterParent.name = "MonsterParnet";
			// DontDestroyOnLoad keeps the parent, and everything parented under it, alive through
			// the scene loads that follow a location change.
			DontDestroyOnLoad(monsterParent);
			DataEnvironment.m_instance.MonsterParent = monsterParent;
		}

		if (!DataEnvironment.m_instance.BulletParent) {
			GameObject bulletParent = new GameObject();
			bulletParent.name = "BulletParent";
			DontDestroyOnLoad(bulletParent);
			DataEnvironment.m_instance.BulletParent = bulletParent;
		}

		if (!DataEnvironment.m_instance.SummonedMonsterParent) {
			GameObject summonedMonsterParent = new GameObject();
			summonedMonsterParent.name = "SMonsterParent";
			DontDestroyOnLoad(summonedMonsterParent);
			DataEnvironment.m_instance.SummonedMonsterParent = summonedMonsterParent;
		}

		if (!DataEnvironment.m_instance.NPCParent) {
			GameObject NPCParent = new GameObject();
			NPCParent.name = "NPCParent";
			DontDestroyOnLoad(NPCParent);
			DataEnvironment.m_instance.NPCParent = NPCParent;
		}

		if (!DataEnvironment.m_instance.HookParent) {
			GameObject hookParent = new GameObject();
			hookParent.name = "hookParent";
			DontDestroyOnLoad(hookParent);
			DataEnvironment.m_instance.HookParent = hookParent;
		}

		if (!DataEnvironment.m_instance.InvisibleHookParent) {
			
				GameObject InvisibleHookParent = new GameObject();
			InvisibleHookParent.name = "invisibleHookParent";
			// Placed at z 1000, far off the z = 0 plane where players and monsters are positioned.
			InvisibleHookParent.transform.position = new Vector3 (0, 0, 1000);
			DontDestroyOnLoad(InvisibleHookParent);
				DataEnvironment.m_instance.InvisibleHookParent = InvisibleHookParent;
			}
	}

	//玩家加载完成才会调用本方法
	public void InitBattleGame() {
		// Battle builds a controllable PlayControl from the summoner's career prefab, copies the
		// summoner's stats into it, and wires camera, in-game panel, experience updates and
		// joystick. Replay only points the camera at the location and opens the replay panel with
		// the joystick off.
		if (SceneModule.CurrentGameMode == GAME_MODE_BATTLE) {
			PlayerRole player = DataEnvironment.m_instance.Summoner;
			// The career id, turned into a string, picks the prefab.
			PlayControl control = MappingManage.CreateGameObject((int) EnumTargetType.OwnRole, player.MyCareer + "").AddComponent<PlayControl>();
			control.Init();

			control.SetSpeed(player.Speed);
			control.HpRecoverBase = player.HpRecoverBase;
			control.MpRecoverBase = player.MpRecoverBase;
			control.Defence = player.Defence;
			control.Resistance = player.Resistance;
			control.SkillLevels = player.SkillLevels;
			control.Level = player.Level;
			control.Exp = player.Exp;
			control.NextLevelExp = player.NextLevelExp;
			control.AttackFps = player.AttackFps;
			DataEnvironment.m_instance.ControlPlayer = control;
			control.name = "crtPlay";
			control.gameObject.layer = GameConfig.LAYER_MAIN_PLAYER;

			Camera.main.GetComponent<CSmoothFollow>().StartFollow();
			GlobalManage.m_globaManage.m_uiModule.SwitchPanel ("InGamePanel", true);
			TInGamePanel inGamePanel = GlobalManage.m_globaManage.m_uiModule.GetTInGamePanel();
			inGamePanel.InitInGamePanel(control.transform);
			inGamePanel.SetExp(control.Exp, control.NextLevelExp);
			// The panel is given the current values first, and the subscription then keeps it
			// current as experience changes.
			control.ExpChangeEvent += inGamePanel.SetExp;
			GlobalManage.m_globaManage.DisplayTrailer (false);
			GameConfig.IsEnableJoystick = true;
			DataEnvironment.m_instance.MoveJoyStick.enable = true;
			SceneModule.currentShootPID = player.Id;

		} else if (SceneModule.CurrentGameMode == GAME_MODE_REPLAY) {
			Location location = DataEnvironment.m_instance.Location;
			// Location coordinates are in hundredths; the camera shot uses X and Y on the x and z
			// axes at floor height.
			Camera.main.GetComponent<CSmoothFollow>().ShootPosition(new Vector3(location.X/100.0f, GameConfig.FLOOR_Y, location.Y/100.0f));
			GlobalManage.m_globaManage.m_uiModule.SwitchPanel ("InGamePanel", true);
			GlobalManage.m_globaManage.m_uiModule.transform.Find("ReplayPanel").gameObject.SetActive(true);
			DataEnvironment.m_instance.MoveJoyStick.enable = false;
		}
	}

	/// <summary>
	/// Replays never wait for other players; battles wait until Handle_LOAD_PROGRESS_RES has stored
	/// true in loaded.
	/// </summary>
	public static bool AllLoaded () {
		if (SceneModule.CurrentGameMode == GAME_MODE_REPLAY)
			return true;
		return loaded;
	}
	
	/// <summary>
	/// Unity runs FixedUpdate in scaled time, so a timeScale of 4 gives four times as many steps
	/// per real second and the replay clock runs four times faster, while a timeScale of 0 stops
	/// it. Each step adds fixedDeltaTime in milliseconds; a fixedDeltaTime of 0.02 adds 20.
	/// </summary>
	void FixedUpdate() {
		if (replayStatus == REPLAY_PLAY) {
			replayTime += System.Convert.ToInt64(Time.fixedDeltaTime*1000);
			batchMsg.Clear();
			if (curMsgIndex < timeLine.Count) {
				// Collects every message whose timestamp has been reached. Example: timeLine
				// [1000, 1010, 1050] with replayTime 1020 collects the first two and leaves
				// curMsgIndex at 2. The break stops the loop from reading past the last entry.
				while (replayTime >= timeLine[curMsgIndex]) {
					batchMsg.Add(msgLine[curMsgIndex]);
					curMsgIndex ++;
					if (curMsgIndex == timeLine.Count) {
						break;
					}
				}
				// Messages due in the same tick are handed over together, in recorded order.
				if (batchMsg.Count > 0) {
					GameMessageFactory.HandleMessage(batchMsg.ToArray(), GlobalManage.m_globaManage.GameClient.m_networkHandle);
				}
			}
		}
	}
	
	/// <summary>
	/// Creates the lists on first use and otherwise empties the data lists, then parses the
	/// recorded bytes and starts playback. batchMsg needs no clearing because FixedUpdate clears it
	/// every tick.
	/// </summary>
	public void Replay() {
        if (timeLine == null || msgLine == null || batchMsg == null) {
            timeLine = new List<long>();
            msgLine = new List<Message>();
            batchMsg = new List<Message>();
        } else {
            timeLine.Clear();
            msgLine.Clear();
        }

		PutReplayData();
		replayStatus = REPLAY_PLAY;
		curMsgIndex = 0;
		// Starting the clock at the first timestamp makes the first message due on the first tick
		// instead of after a long idle wait.
		replayTime = timeLine[0];
		CurrentGameMode = GAME_MODE_REPLAY;
	}
		
	/// <summary>
	/// Appends records from DataEnvironment.m_instance.replayData to timeLine and msgLine. Each
	/// record is an 8-byte timestamp and three 4-byte integers (length, type and sequence number),
	/// all big-endian, followed by a body. The length counts its own 4 bytes plus type and
	/// sequence, so a length of 20 leaves a body of 8 bytes. Parsing ends only when the position
	/// lands exactly on the end of the data, and an empty or cut-off buffer throws on a read.
	/// </summary>
	public void PutReplayData() {
		using (MemoryStream ms = new MemoryStream(DataEnvironment.m_instance.replayData)) {
			using (BinaryReader br = new BinaryReader(ms)) {
				while (true) { 
					// NetworkToHostOrder turns the big-endian network byte order into the
					// machine's order.
					timeLine.Add(IPAddress.NetworkToHostOrder(br.ReadInt64()));
					int buffLen = IPAddress.NetworkToHostOrder(br.ReadInt32());
					Message msg = new Message();
					msg.m_type = IPAddress.NetworkToHostOrder(br.ReadInt32());
					msg.m_seqNum = IPAddress.NetworkToHostOrder(br.ReadInt32());
					long bodyLen = (long)buffLen - 4 - 4 - 4;
					// Throws on a length below 12, which would give a negative body, and on a body
					// longer than the bytes left.
					if (bodyLen < 0 || bodyLen > ms.Length - ms.Position) {
						throw new EndOfStreamException();
					}
					msg.m_buffer = br.ReadBytes((int)bodyLen);
					msgLine.Add(msg);
					if (ms.Position == DataEnvironment.m_instance.replayData.Length) {
						break;
					}
				}
			}
		}

		// If the last message is not the replay's finish, the next numbered chunk is fetched 30 s
		// later and appended to the same timeline.
		if (msgLine[msgLine.Count - 1].m_type != GameConfig.REPLAY_FINISH_REQ_TYPE) {
			// Increased before the delayed call so DownloadNextReplay asks for the next chunk
			// number.
			curReplayIndex ++;
			Invoke("DownloadNextReplay", GameConfig.DOWNLOAD_REPLAY_INTERVAL);
		}
	}

	/// <summary>
	/// Requests the chunk named replayName + "_" + curReplayIndex from replayURL, for example
	/// "?replayName=abc_2". When loading finishes, the downloaded data is stored and PutReplayData
	/// appends it, which may schedule the next chunk in turn.
	/// </summary>
	void DownloadNextReplay() {
		StringBuilder downSB = new StringBuilder(MainMenu.replayURL).Append("?")
			.Append("replayName=").Append(replayName).Append("_").Append(curReplayIndex);
                LoadManager.m_instance.LoadDataFromHttpServer(downSB.ToString(), false, null);
		LoadManager.m_instance.LoadFinishEvent += delegate() {
			LoadManager.m_instance.storeDownLoadData();
			PutReplayData();
		};
	}
	
	//按改速度请保证不在回放loading时点击,不然会出现recordid 一直增加,从而
	//导致加载的pak文件一直增大..
	public int PlayOrPause() {
		// A timeScale of 0 stops FixedUpdate, so the replay clock and the animations freeze.
		// Resuming restores the chosen speed. When the replay is neither playing nor paused,
		// nothing changes and REPLAY_NONE is returned.
		if (replayStatus == REPLAY_PLAY) {
			replayStatus = REPLAY_PAUSE;
			Time.timeScale = 0.0f;
			return REPLAY_PAUSE;
		} else if (replayStatus == REPLAY_PAUSE) {
			replayStatus = REPLAY_PLAY;
			Time.timeScale = replaySpeed[replaySpeedIndex];
			return REPLAY_PLAY;
		}
		return REPLAY_NONE;
	}
	
	public int SpeedUP() {
		// Cycles 1, 2, 4, 6 and wraps: index 3 becomes (3 + 1) % 4 = 0, back to speed 1. While
		// paused only the index changes, and PlayOrPause applies it on resume.
		replaySpeedIndex = (replaySpeedIndex+1)%replaySpeed.Length;
		if (replayStatus == REPLAY_PLAY)
			Time.timeScale = replaySpeed[replaySpeedIndex];
		return replaySpeed[replaySpeedIndex];
	}
	
	public void CutCameraTarget() {
		// Only works during playback.
		if (replayStatus != REPLAY_PLAY)
			return;
		LivingObjectManager manager = DataEnvironment.m_instance.PlayerManager;
		int index = manager.IndexOf(currentShootPID);
		// Moves to the next player in manager order and wraps, so with 3 players index 2 goes to
		// 0. If the current id is not found, the -1 index gives player 0.
		index = (index + 1) % manager.Count();
		LivingObject living = manager.GetLivingByIndex(index);
		currentShootPID = living.Id;
		Camera.main.GetComponent<CSmoothFollow>().CutToTarget(living.transform);
	}

	public void CommentSwitch() {
		
	}
	
	public void ExitReplay() {
        // Resets every replay field and the time scale, then goes back to the main menu.
        // CancelInvoke also drops a pending DownloadNextReplay. This expects Replay to have
        // created the lists.
        replayStatus = REPLAY_NONE;
		replayTime = 0;
		timeLine.Clear();
		msgLine.Clear();
		batchMsg.Clear();
		curMsgIndex = 0;
		currentShootPID = 0;
		replaySpeedIndex = 0;
		Time.timeScale = 1.0f;
		curReplayIndex = 0;
		TGameEndPanel.ClearInGameData();
		TGameEndPanel.Back2MM();
		StopAllCoroutines();
		CancelInvoke();
	}

	/// <summary>
	/// In battle the HUD type is 1 for the summoner's camp and 2 for any other camp; for example,
	/// with summoner camp 1, camp 2 gives 2. In replay there is no own side, so the camp value
	/// itself is used.
	/// </summary>
	private static int GetHudType(sbyte camp) {
		if (CurrentGameMode == GAME_MODE_BATTLE) {
			return camp == DataEnvironment.m_instance.Summoner.Camp ? 1 : 2;
		}
		return camp; //阵营信息
	}
	
	/// <summary>
	/// Unknown object types and ids that aren't found are ignored.
	/// </summary>
	public void Handle_SET_POSITION_REQ(byte objectType, int id, long stoptime, short currentX, short currentY) {
		LivingObject tempLiving = null;
		switch (objectType) {
		case (byte) EnumTargetType.OwnRole:
			tempLiving = DataEnvironment.m_instance.PlayerManager.GetLivingById (id);
			break;
		case (byte) EnumTargetType.Monster:
		case (byte) EnumTargetType.Building:
			tempLiving = DataEnvironment.m_instance.MonsterManager.GetLivingById (id);
			break;
		}

		if (null != tempLiving) {
			tempLiving.StopAt (stoptime, currentX, currentY);
		}
	}

	//
	//ENTER_GAME_RSP
	//
	public void Handle_ENTER_GAME_RES(long openTime, string gameID, ClientNpc[] npcs) {
		// Clears the NPC manager, builds the replay name as openTime + "_" + gameID, and creates,
		// places and registers every NPC in the list.
		DataEnvironment.m_instance.NpcManager.Clear ();
		DataEnvironment.m_instance.replayName = openTime + "_" + gameID;
		for(int i = 0, j = npcs.Length; i < j; ++i){
			var gameObject = MappingManage.CreateGameObject (2, npcs [i].nickName);
			ClientNpc npc = gameObject.GetComponent<ClientNpc>();
			npc.Initialize (npcs [i]);
			npc.transform.localScale = Vector3.one;
			npc.transform.position = new Vector3 (npc.X, npc.Y, 0);
			DataEnvironment.m_instance.NpcManager.AddNpc (npc);
		}
	}
	
	public void Handle_NEXT_LOCATION_REQ(Location location, int[] monsterType, int[] npcShowTypes) {
		// Registered before the load starts, so ENTER_GAME_REQ goes out once the new scene has
		// loaded, while ENTER_WORLD_REQ is sent right away.
		LoadManager.m_instance.LoadFinishEvent += () => {
			GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_ENTER_GAME_REQ(), true);
		};
		currentMapName = location.MapName;
		LoadManager.m_instance.LoadScence (location.MapName);
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_ENTER_WORLD_REQ() , false );
		SceneModule.CurrentGameMode = GAME_MODE_BATTLE;
		InitGame (location);
	}

	public void Handle_REPLAY_LOCATION_REQ(Location location, int pid, int[] monsterType, int[] npcShowTypes) {
		// Uses the loading scene's progress bar when it is present and loads the map directly
		// otherwise. pid becomes the player the camera follows once AddAndRemoveLiving adds it.
		if (LoadingScenceInit.m_instance) {
			LoadManager.m_instance.loadingSceneName = location.MapName;
			LoadManager.m_instance.ResetLoadingBar ();
			LoadingScenceInit.m_instance.StartLoadLevel ();
		} else {
			LoadManager.m_instance.LoadScence (location.MapName);
		}
		SceneModule.currentShootPID = pid;
		InitGame(location);
	}

	/// <summary>
	/// Like SetMoveTrace, but summoned monster types are also looked up. Changes for objects that
	/// aren't found or with a null value are skipped.
	/// </summary>
	public void Handle_AROUND_FIELD_CHANGE_REQ(FieldChangeEvent[] changeEvents) {
		for (int i = 0, j = changeEvents.Length; i < j; ++i) {
			FieldChangeEvent change = changeEvents[i];
			int id = change.ObjectId;
			LivingObject living = null;
			switch (change.ObjectType) {
			case (byte)EnumTargetType.OwnRole:
				living = DataEnvironment.m_instance.PlayerManager.GetLivingById(id);
				break;
			case (byte)EnumTargetType.Monster:
			case (byte)EnumTargetType.Building:
				living = DataEnvironment.m_instance.MonsterManager.GetLivingById(id);
				break;
			case (byte)EnumTargetType.ControllableSummonedMonster:
			case (byte)EnumTargetType.UncontrollableSummonedMonster:
				living = DataEnvironment.m_instance.SummonedManager.GetLivingById(id);
				break;
			}
			var value = change.GetObjectValue();
			if (living != null && value != null) {
				living.SetAroundFieldValue (change.FieldId, value);
			}
		}
	}

	/// <summary>
	/// Handle_CAREER_SKILL_RES
	/// </summary>
	/// <param name="baseAttackSkillID">基本技能ID</param>
	/// <param name="ability">奥义名称</param>
	/// <param name="abilityDesc">奥义描述</param>
	/// <param name="summonerSkillID">召唤师技能</param>
	public void Handle_CAREER_SKILL_RES(int heroID, int baseAttackSkillID, string ability, string abilityDesc, sbyte summonerSkillID) {
		Career career = CareerManage.instance.Careers[heroID];
		career.CommonAttackSkillId = baseAttackSkillID;
		career.skillNames[4] = ability;     //技能从0开始 故此处散4为奥义
		career.skillDescs[4] = abilityDesc;
		// A negative summonerSkillID leaves the summoner's skill info unchanged.
		if (summonerSkillID >= 0)
			DataEnvironment.m_instance.Summoner.summonSkillInfo = DataEnvironment.m_instance.ActiveSkillManager.summonerSkillInfos[summonerSkillID];
	}

	public void Handle_QUERY_ACTIVE_SKILL_RES(int activeSkillNumber, int buffNumber) {
		DataEnvironment.m_instance.ActiveSkillManager.SetLength(activeSkillNumber);
	}

	/// <summary>
	/// Registers each skill twice, in the general table with its type tag and in its type-specific
	/// list. It then loads the camera-shake data and asks for the main page, so this message ends
	/// the skill setup.
	/// </summary>
	public void Handle_ACTIVE_SKILL_DATA_REQ(LineEffectSkill[] lineEffectSkills, RangeSkill[] rangeSkills, SelfSkill[] selfSkills) {
		int length = lineEffectSkills.Length;
		for (int i = 0; i < length; ++i) {
			DataEnvironment.m_instance.ActiveSkillManager.AddActiveSkill(lineEffectSkills[i], (byte)EnumActiveSkillType.LineEffectSkill);
			DataEnvironment.m_instance.ActiveSkillManager.AddLineEffectSkill(lineEffectSkills[i]);
		}
		length = rangeSkills.Length;
		for (int i = 0; i < length; ++i) {
			DataEnvironment.m_instance.ActiveSkillManager.AddActiveSkill(rangeSkills[i], (byte)EnumActiveSkillType.RangeSkill);
			DataEnvironment.m_instance.ActiveSkillManager.AddRangeSkill(rangeSkills[i]);
		}
		length = selfSkills.Length;
		for (int i = 0; i < length; ++i) {
			DataEnvironment.m_instance.ActiveSkillManager.AddActiveSkill(selfSkills[i], (byte)EnumActiveSkillType.SelfStateSkill);
			DataEnvironment.m_instance.ActiveSkillManager.AddSelfSkill(selfSkills[i]);
		}
		DataEnvironment.m_instance.CameraShakeManager.ReadXml();
		GlobalManage.m_globaManage.GameClient.Send(GameMessageFactory.Construct_MAIN_PAGE_REQ(), true);
	}

	public void Handle_GET_ACCEPTABLE_TASK_RES(string[] taskKeys, string futureTaskKey) {
		// An empty list returns before the existing receivable tasks are cleared. Otherwise the
		// list is rebuilt, and the IsReceivableTask check adds a repeated key only once.
		if (taskKeys.Length == 0)
			return;
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		TaskManager manager = DataEnvironment.m_instance.TaskManager;
		agent.ClearReceivableTask();
		for (int i = 0; i < taskKeys.Length; ++i) {
			if (!agent.IsReceivableTask(taskKeys[i])) {
				agent.AddReceivableTask(taskKeys[i]);
				manager.getTaskAndLoad(taskKeys[i]);
			}
		}
	}

	/// <summary>
	/// Loads each task definition by key and records the player's progress entity for it.
	/// </summary>
	public void Handle_QUERY_TASK_PAK_RES(TaskEntity[] taskEntitys) {
		TaskManager manager = DataEnvironment.m_instance.TaskManager;
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		for (int i = 0; i < taskEntitys.Length; ++i) {
			manager.getTaskAndLoad(taskEntitys[i].TaskKey);
			agent.AddTaskEntity(taskEntitys[i]);
		}
	}

	public void Handle_ADD_ACCEPTABLE_TASK_REQ(string taskKey) {
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		agent.AddReceivableTask(taskKey);
		agent.UpdateNPCTaskNote();
	}

	public void Handle_REMOVE_ACCEPTABLE_TASK_REQ(string taskKey) {
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		agent.RemoveReceivableTask(taskKey);
	}

	/// <summary>
	/// Logs the done and failed states by task name, then applies the new goal progress and status
	/// and refreshes the NPC task notes.
	/// </summary>
	public void Handle_TASK_ENTITY_NOTIFY_REQ(string taskKey, short[] goalProcessAmount, byte status) {
		Debug.Log("-----------Handle_TASK_ENTITY_NOTIFY_REQ,status:" + status);

		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		TaskEntity entity = agent.GetTaskEntity(taskKey);
		Task task = DataEnvironment.m_instance.TaskManager.getTask(entity.TaskKey);
		if (task != null) {
			switch (status) {
			case TaskStatus.DONE:
				Debug.Log(task.Name + ":可交付");
				break;
			case TaskStatus.FAILED:
				Debug.Log(task.Name + ":失败");
				break;
			case TaskStatus.RECEIVED_BUT_UNDONE:
				break;
			}
		}
		agent.TaskEntityChanged(taskKey, goalProcessAmount, status);
		agent.UpdateNPCTaskNote();
	}

	public void Handle_ADD_TASK_ENTITY_REQ(TaskEntity taskEntity) {
		Debug.Log("-----------DoHandle_ADD_TASK_ENTITY_REQ:+taskEntity:" + taskEntity.Status);
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		agent.AddTaskEntity(taskEntity);
		agent.UpdateNPCTaskNote();
	}

	public void Handle_REMOVE_TASK_ENTITY_REQ(string taskKey) {
		Debug.Log("-----------Handle_REMOVE_TASK_ENTITY_REQ");
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		agent.RemoveTaskEntity(taskKey);
	}

	/// <summary>
	/// An achieved task is removed in the same way as a removed one, but the NPC notes are also
	/// refreshed.
	/// </summary>
	public void Handle_ACHIEVE_TASK_ENTITY_REQ(string taskKey) {
		Debug.Log("-----------Handle_ACHIEVE_TASK_ENTITY_REQ");
		TaskAgent agent = DataEnvironment.m_instance.TaskAgent;
		agent.RemoveTaskEntity(taskKey);
		agent.UpdateNPCTaskNote();
	}

	/// <summary>
	/// Handle_KNAPSACK_CELL_NOTIFY_REQ
	/// </summary>
	/// <param name="knapsackType">背包类型（0:工具类，1:碎片和任务类）</param>
	/// <param name="cellIndex">物品在背包的格子ID</param>
	/// <param name="changedItem">更改后的物品</param>
	public void Handle_KNAPSACK_CELL_NOTIFY_REQ(byte knapsackType, int cellIndex, Item changedItem) {
		DataEnvironment.m_instance.ArticleManage.SetItem(cellIndex, changedItem);
		DataEnvironment.m_instance.ArticleManage.ShowBag();
	}

	public void Handle_BATTLE_FIELD_OPEN_REQ(long closeTime) {
	}

	/// <summary>
	/// The arrays are parallel and indexed by i, so each must be at least as long as bfNames.
	/// </summary>
	public void Handle_QUERY_BATTLEFIELDS_RES(string[] bfNames, short[] levelLimits, short[] soldiers, string[] atkNames, string[] defNames, string[] des) {
		for (int i = 0, j = bfNames.Length; i < j; ++i) {
			BattleFieldSimpleInfo info = new BattleFieldSimpleInfo();
			info.Name = bfNames[i];
			info.LevelLimit = levelLimits[i];
			info.PlayerNum = soldiers[i];
			info.CampAttack = atkNames[i];
			info.CampDefend = defNames[i];
			info.Desc = des[i];
			DataEnvironment.m_instance.BattleFieldManage.AddBattleField(info);
		}
	}

	//这个是开大或者大招效果
	public void Handle_TARGET_SKILL_BROADCAST_REQ(byte casterType, int casterId, byte targetType, int targetId, short skillId, byte skillLevel) {
            // Resolves the caster and logs and returns when it is missing. Effects far from the
            // camera target are skipped. After the target resolves, the caster is put into the
            // standing state.
            LivingObject casterObj = null, targetObj = null;

			//Building --> 可以施放技能
			if (casterType == (byte)EnumTargetType.OwnRole) {
				casterObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(casterId);
			} else if (casterType == (byte)EnumTargetType.Monster || casterType == (byte)EnumTargetType.Building)  {
				casterObj = DataEnvironment.m_instance.MonsterManager.GetLivingById(casterId);
			}

			if (casterObj == null) {
				Debug.LogError (string.Format ("caster不存在", casterId));
				return;
			}

			if (IsFarFromCameraTarget(casterObj.transform.position)) {
				return;
			}

			if (targetType == (byte)EnumTargetType.OwnRole) {
				targetObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(targetId);
			} else if (targetType == (byte) EnumTargetType.Monster || targetType == (byte) EnumTargetType.Building) {
				targetObj = DataEnvironment.m_instance.MonsterManager.GetLivingById(targetId);
			}

			if (targetObj == null) {
				return;
			}
			ActiveSkill activeSkill = DataEnvironment.m_instance.ActiveSkillManager.GetActiveSkillBySkillID(skillId);

			casterObj.SetStateStand(false);
			CharacterAnimation animation = casterObj.GetComponent<CharacterAnimation>();
	}

	//这个是平A----开启拉链接的技能的时候
	public void Handle_GROUND_SKILL_BROADCAST_REQ(byte casterType, short casterId, short fireX, short fireY, short direction, short skillId) {

		// Only player casters are animated; monster and other caster types do nothing. The fire
		// position is in hundredths, and the skill is cast to LineEffectSkill, so skillId has to
		// name a line-effect skill.
		LivingObject casterObj = null;
		switch(casterType) {
		case (byte)EnumTargetType.OwnRole:
			casterObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(casterId);
			if (casterObj == null) {
				Debug.LogError (string.Format ("casterID为{0}的player不存在", casterId));
				return;
			}

			ActiveSkill activeSkill = DataEnvironment.m_instance.ActiveSkillManager.GetActiveSkillBySkillID(skillId);
			CharacterAnimation animation = casterObj.GetComponent<CharacterAnimation>();
				Vector3 firePosition = new Vector3(fireX / 100.0f,fireY / 100.0f);
                animation.PlayAnimationAndEffect((LineEffectSkill)activeSkill, firePosition, direction, ((PlayerRole)casterObj).tankFace.Key + "attack");
			break;
		case (byte)EnumTargetType.Monster:
			break;
		default:
			break;
		}
	}

	//自我状态
	public void Handle_SELF_SKILL_BROADCAST_REQ(byte casterType, int casterId, short skillId, int skillLevel) {
        LivingObject casterObj = null;

        switch (casterType) {
        case (byte)EnumTargetType.OwnRole:
            casterObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(casterId);
            // Player casters that aren't found or are far from the camera target are ignored.
            if (!casterObj || IsFarFromCameraTarget(casterObj.transform.position)) {
                return;
            }

            ActiveSkill activeSkill = DataEnvironment.m_instance.ActiveSkillManager.GetActiveSkillBySkillID(skillId);
            CharacterAnimation animation = casterObj.GetComponent<CharacterAnimation>();
            break;
        case  (byte)EnumTargetType.Monster:
            break;
        }
    }

	/// <summary>
	/// Distance test on the x–y play plane: |dx| + |dy| must be over the view distance (20). With no
	/// camera target, nothing counts as far.
	/// </summary>
	public static bool IsFarFromCameraTarget (Vector3 pos) {
			if (!Camera.main.GetComponent<CSmoothFollow>().target)
				return false;
		Vector3 subPos = pos - Camera.main.GetComponent<CSmoothFollow>().target.position;
		// Example, with VIEW_DISTANCE 20: an offset of (12, -9) gives 21 and counts as far, while
		// (10, -9) gives 19 and counts as near. The z offset is ignored.
		return (Mathf.Abs(subPos.x) + Mathf.Abs(subPos.y)) > GameConfig.VIEW_DISTANCE;
	}

	public void Handle_TARGET_EFFECT_BROADCAST_REQ (byte targetType, int targetId, byte effect, int skillID, short direction, int ownerID) {
		LivingObject targetObj = null;
		switch (targetType) {
		case (byte)EnumTargetType.OwnRole:
			targetObj = DataEnvironment.m_instance.PlayerManager.GetLivingById(targetId);
			break;
		case (byte)EnumTargetType.Monster:
		case (byte)EnumTargetType.Building:
			targetObj = DataEnvironment.m_instance.MonsterManager.GetLivingById(targetId);
			break;
		}
		// Targets that aren't found, are far from the camera target, or have Invisible == 2 show
		// no effect.
		if (targetObj == null || IsFarFromCameraTarget(targetObj.transform.position) || targetObj.Invisible == 2) { //不可见
			return;
		}

		Quaternion rotation = targetObj.transform.rotation;
		// A direction of -1 keeps the target's own rotation; any other value becomes a z rotation
		// in degrees.
		if (direction != -1) {
			rotation = Quaternion.Euler(new Vector3(0, 0, direction));
		}
		ResourceManager.m_instance.ShowHitEffect(effect, targetObj.transform, rotation, ownerID);
	}

	public void Handle_GROUND_EFFECT_BROADCAST_REQ (int ownerID, float targetX, float targetY, byte effect) {
		// The distance check uses the x-y plane, like IsFarFromCameraTarget, while the effect
		// itself is placed at floor height with targetY on the z axis.
		Vector3 position = new Vector3 (targetX, GameConfig.FLOOR_Y, targetY);
		if (IsFarFromCameraTarget(new Vector3 (targetX, targetY, 0))) {
			return;
		}
		string effectName = "VERTICALEFFEACTSUMMONED" + effect;
		ResourceManager.m_instance.InitEffectObj(effectName, position, Quaternion.identity, ownerID);
	}

	public void Handle_SELF_CHANGE_REQ(FieldChangeEvent[] changeEvents) {
		for (int i = 0, j = changeEvents.Length; i < j; ++i) {
			FieldChangeEvent change = changeEvents[i];
			object value = change.GetObjectValue();
			// Every field change is applied to the controlled player, in the order received.
			DataEnvironment.m_instance.ControlPlayer.SetSelfValue(change.FieldId, value);
		}
	}

	/// <summary>
	/// Handle_BATTLE_FIELD_CLOSE_REQ
	/// </summary>
	/// <param name="victoryCamp">获胜阵营：0：表示匹配到AI或者平局 其他表示胜利阵营</param>
	/// <param name="bossID">只有victoryCamp==0的情况下才有效对方主角ID</param>
	/// <param name="income">每个玩家的收益（金币，K/D/A）</param>
	/// <param name="exp">每个玩家的经验</param>
	public void Handle_BATTLE_FIELD_CLOSE_REQ(sbyte victoryCamp, int bossID, short[] income, 
											  short[] exp, BattleFieldPointer[] allBattlePointers) {
		// Movement and targeting are locked first. With victoryCamp 0 the end panel is filled at
		// once and no camera sequence plays. Otherwise the camera moves onto the boss for 2 s and
		// spawns "OTHER" + camp, with a 7 s shake joined in parallel. The next callback runs after
		// the longer shake, punches the camera and spawns "OTHER" + (camp + 2), so camp 1 gives
		// OTHER1 and then OTHER3. After 2 more seconds the boss is removed and, in battle only,
		// the panel is filled.
		DataEnvironment.m_instance.ControlPlayer.m_isControlable = false; //阻止机体移动
		DataEnvironment.m_instance.MoveJoyStick.enable = false;
		TargetChoose.m_instance.DiscardTarget(); //取消防御塔锁定
		if (victoryCamp == 0) {
			GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetIncome(income);
			GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetEXP(exp);
			GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetPointers(allBattlePointers);
			return;
		}
		LivingObject bossObj = DataEnvironment.m_instance.MonsterManager.GetLivingById(bossID); //以基地的为准
		Vector3 bossPosition = bossObj.transform.position;
		Sequence sequence = DOTween.Sequence();
		CSmoothFollow smoothFollow = Camera.main.GetComponent<CSmoothFollow>();
		// Clearing the follow target stops CSmoothFollow from fighting the tween.
		// IsFarFromCameraTarget then treats every position as near.
		smoothFollow.target = null;
		sequence.Append(Camera.main.transform.DOMove(bossPosition + new Vector3(smoothFollow.XOffset, smoothFollow.YOffset, smoothFollow.ZOffset), 2).SetEase(Ease.InExpo).OnComplete(delegate() {
			GameObject battleOverEffect = ResourceManager.m_instance.InitEffectObj("OTHER" + victoryCamp, bossPosition, Quaternion.identity, DataEnvironment.m_instance.ControlPlayer.Id).gameObject;
			battleOverEffect.name = "OTHER" + victoryCamp;
		}))
		.Join(Camera.main.DOShakeRotation(7, Vector3.one * 0.5f, 20, 90))
		.AppendCallback(delegate() {
			Camera.main.transform.DOPunchPosition((bossPosition - Camera.main.transform.position).normalized * 2, 0.5f, 10, 1);
			int effectIndex = victoryCamp+2;
			GameObject battleOverEffect = ResourceManager.m_instance.InitEffectObj("OTHER" + effectIndex, bossPosition, Quaternion.identity, DataEnvironment.m_instance.ControlPlayer.Id).gameObject;
			battleOverEffect.name = "OTHER" + effectIndex;
		}).AppendInterval(2).AppendCallback(delegate() {
			DataEnvironment.m_instance.MonsterManager.RemoveAt(bossID);
			if (CurrentGameMode == GAME_MODE_BATTLE) {
				GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetIncome(income);
				GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetEXP(exp);
				GlobalManage.m_globaManage.m_uiModule.GetGameEndPanel().SetPointers(allBattlePointers);
			}
		});
	}

	/// <summary>
	/// Handle_EQUIPMENT_ENVOLVE_RES
	/// </summary>
	/// <param name="gamecoin">增强后的游戏币</param>
	/// <param name="lolequipments">所有角色的装备（需要更新的）</param>
	public void Handle_EQUIPMENT_ENVOLVE_RES(int gamecoin, byte[] impactedCell, LoLEquipment[] lolequipments) {
		// Gamecoin is updated only when a control player exists; the equipment cells are updated
		// in every case.
		if (DataEnvironment.m_instance.ControlPlayer)
			DataEnvironment.m_instance.ControlPlayer.Gamecoin = gamecoin;
		GlobalManage.m_globaManage.m_uiModule.SetEquipmentCell(impactedCell, lolequipments);
	}

	public static void SetAttackHeroList(short[] _attackHeroList)
	{
		// Replaces the previous contents and widens each short to an int.
		attackHeroList.Clear();
		for (int i = 0; i < _attackHeroList.Length; ++i)
		{
			attackHeroList.Add(_attackHeroList[i]);
		}
	}

	public static void SetDefendHeroList(short[] _defendHeroList)
	{
		defendHeroList.Clear();
		for (int i = 0; i < _defendHeroList.Length; ++i)
		{
			defendHeroList.Add(_defendHeroList[i]);
		}
	}

    public static void ClearSelectHeroList()
    {
        attackHeroList.Clear();
        defendHeroList.Clear();
    }
	/// <summary>
	/// Returns a new list of the attack entries followed by the defend entries.
	/// </summary>
	public static List<int> GetSelectHeroList()
	{
		List<int> heroList = new List<int>(attackHeroList);
		heroList.AddRange (defendHeroList);
		return heroList;
	}

	public static List<string> GetSelectHeroName()
	{
		List<string> selectHeroNames = new List<string>();
		List<int> herolist = SceneModule.GetSelectHeroList();
		for (int i = 0; i < herolist.Count; ++i)
		{
			if (herolist[i] == -1)
			{
				continue;
			}
			selectHeroNames.Add(CareerManage.instance.GetCareerNameByID(herolist[i]));
		}
		return selectHeroNames;
	}

	public void Handle_LOAD_PROGRESS_RES(bool gogogo, int[] pids, byte[] progress) {
		// Only the gogogo flag is kept; AllLoaded reports it in battle mode.
		loaded = gogogo;
	}

	public static bool loaded = false;

	public static void DisableAllCollider()
	{
		LivingObject[] Livings = DataEnvironment.m_instance.PlayerManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = false;
			}
		}
		Livings = DataEnvironment.m_instance.SummonedManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = false;
			}
		}

		Livings = DataEnvironment.m_instance.MonsterManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = false;
			}
		}
	}

	public static void EnableAllCollider()
	{
		LivingObject[] Livings = DataEnvironment.m_instance.PlayerManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = true;
			}
		}
		Livings = DataEnvironment.m_instance.SummonedManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = true;
			}
		}
		Livings = DataEnvironment.m_instance.MonsterManager.GetArray();
		for (int i = 0; i < Livings.Length; ++i)
		{
			if (Livings[i].GetComponent<Collider>() != null)
			{
				Livings[i].GetComponent<Collider>().enabled = true;
			}
		}
	}
}
