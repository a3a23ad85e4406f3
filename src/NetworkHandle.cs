/*
 * Decodes the binary payloads of incoming server messages and hands the results to the UI and
 * scene modules. It also answers the time-sync and offline-push requests directly through the
 * client. Each DoHandle_ method wraps msg.m_buffer in a MemoryStream and BinaryReader, reads
 * fields in one fixed order, converts multi-byte integers from network (big-endian) to host order,
 * and builds plain data objects. Most methods then pass a lambda to the shared EventProcessor, so
 * the module call runs later when the processor drains its queue rather than inside the handler. A
 * few handlers write straight into DataEnvironment.m_instance.Summoner or static fields while
 * decoding, before any queued work runs.
 */
using UnityEngine;
using System.IO;
using System.Net;
using UnityEngine.UI;
using System;
using GameData;

/// <summary>
/// Holds the client used for replies and the event processor used to defer module calls. Every
/// DoHandle_ method takes one Message whose m_buffer must start with exactly the fields that method
/// reads, in that order. A field of the wrong size makes every later read pick up the wrong bytes,
/// and reading past the end makes BinaryReader throw EndOfStreamException. Bytes left after the
/// last field are ignored.
/// </summary>
public class NetworkHandle
{
	//field
	public GameClient m_client;
    /// <summary>
    /// Read once from the global manager when the object is constructed, so
    /// GlobalManage.m_globaManage and its event processor must already exist at that point. A
    /// processor assigned there later is not picked up here. Every queued module call in this class
    /// goes through this one instance.
    /// </summary>
    public EventProcessor m_eventProcessor = GlobalManage.m_globaManage.m_eventProcessor;
    
    /// <summary>
    /// Only stores the client. The event processor field is already filled in by then, because
    /// field initialisers run before the constructor body.
    /// </summary>
    public NetworkHandle(GameClient client)
    {
		this.m_client = client;

    }

	public void DoHandle_TIME_SYNC_REQ(Message msg)
	{
		long clientTime = 0;
		// The payload holds one big-endian 64-bit value. BinaryReader reads little-endian, so
		// NetworkToHostOrder reverses the bytes on a little-endian host. Example: bytes 00 00 00
		// 00 00 00 03 E8 come out as 1000. The same pairing of a Read call with NetworkToHostOrder
		// is used for every 16-, 32- and 64-bit field in this class; single bytes need no
		// conversion.
		using (MemoryStream ms = new MemoryStream (msg.m_buffer)) {
			using (BinaryReader br = new BinaryReader (ms)) {
				clientTime = IPAddress.NetworkToHostOrder (br.ReadInt64 ());
			}
		}

		long serverTime = long.MinValue;
		// long.MinValue in GlobalManage.m_deltaTime marks that no offset has been recorded yet.
		// The first request stores m_tickTimeMS minus clientTime and replies with clientTime
		// itself. Later requests reply with m_tickTimeMS minus the stored offset. Example: tick
		// 10,000 with clientTime 9,000 stores 1,000, and a later request at tick 10,500 replies
		// 9,500 whatever its own clientTime is.
		if (GlobalManage.m_deltaTime == long.MinValue) {
			GlobalManage.m_deltaTime = GlobalManage.m_tickTimeMS - clientTime;
			serverTime = clientTime;
		} else {
			serverTime = GlobalManage.m_tickTimeMS - GlobalManage.m_deltaTime;
		}
		// The reply echoes msg.m_seqNum alongside both times. It is sent immediately from this
		// call, not through the event processor, so it does not wait for the queue to drain.
		m_client.Send (GameMessageFactory.Construct_TIME_SYNC_RES (msg.m_seqNum, clientTime, serverTime));
	}

	/// <summary>
	/// Decodes a registration result, which is one result-code byte followed by two strings, and
	/// passes all three to the UI module through the event processor.
	/// </summary>
	public void DoHandle_CLIENT_REGISTER_RES(Message msg)
	{
		byte rescode = 50;
		string name = string.Empty;
		string pwd = string.Empty;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				rescode = reader.ReadByte();
				// Strings are read with GameMessageFactory.ReadUTF8String throughout this class.
				// The next field is read from wherever that call leaves the stream, so the string
				// format and the field order must match the sender exactly.
				name = GameMessageFactory.ReadUTF8String(reader);
				pwd = GameMessageFactory.ReadUTF8String(reader);
			}
		}

		// The lambda captures the three locals. Each call has its own locals, so each queued
		// action keeps the values from its own message even if several registration replies are
		// queued before the processor runs.
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_CLIENT_REGISTER_RES(rescode, name, pwd);
		});
	}
    /// <summary>
    /// 登录处理
    /// </summary>
    /// <param name="msg"></param>
    public void DoHandle_CLIENT_LOGIN_RES(Message msg)
    {
		// Decodes the login reply, which carries both the account result and a full server list,
		// so one message drives two UI handlers.
		byte rescode = 50;
		string name = string.Empty;
		string pwd = string.Empty;
		long xptime = 0L;
		long lvtime = 0L;
		
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(msg.m_buffer))
        {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(stream))
            {
                // len is reused for both length-prefixed arrays in this payload. Each array is
                // read completely before len is overwritten with the next count.
                int len;
				rescode = reader.ReadByte();
				name = GameMessageFactory.ReadUTF8String(reader);
				pwd = GameMessageFactory.ReadUTF8String(reader);

                // The ad sequence is a 32-bit big-endian count followed by that many signed bytes.
                // A count of 0 yields an empty array and no bytes are consumed. A negative count
                // makes the array allocation throw OverflowException.
                len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                sbyte[] adsSeq = new sbyte[len];
                for (int i = 0; i < len; ++i)
                {
                    adsSeq[i] = reader.ReadSByte();
                }

                // These six fields follow the ad bytes in this exact order: coin, channelId and
                // userid are 32-bit, the two times are 64-bit, and newPassport is one byte read as
                // a boolean, where any non-zero byte means true.
                int coin = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				xptime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				lvtime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				int channelId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				bool newPassport = reader.ReadBoolean();
				int userid = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				
                // Each server entry is a 16-bit id, a name string, an address string and one state
                // byte. DoHandle_SERVER_LIST_RES decodes the same entry layout from its own
                // message.
                len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                GameServerPojo[] serverinfos = new GameServerPojo[len];
                for (int i = 0; i < serverinfos.Length; ++i)
                {
                    serverinfos[i] = new GameServerPojo();
					serverinfos [i].setServerId (IPAddress.NetworkToHostOrder (reader.ReadInt16 ()));
					serverinfos [i].setName (GameMessageFactory.ReadUTF8String (reader));
					serverinfos [i].setIpAddress (GameMessageFactory.ReadUTF8String (reader));
					serverinfos [i].setState (reader.ReadByte ());
                }

				// The login result is delivered before the server list within the same queued
				// action, so the UI module handles the account data before it receives the
				// servers.
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_CLIENT_LOGIN_RES(rescode, name, pwd, adsSeq, coin, xptime, lvtime, channelId, newPassport, userid);
					GlobalManage.m_globaManage.m_uiModule.Handle_SERVER_LIST_RES(serverinfos);
				});
            }
        }
    }

	/// <summary>
	/// Decodes a free-coin reply. coinType comes before rescode on the wire, unlike the
	/// registration and login replies, which lead with the result code. Both are signed bytes here.
	/// </summary>
	public void DoHandle_FREE_COIN_RES(Message msg)
	{
		sbyte coinType;
		int freeCoinRemainTime;
		int earn;
		int coin;
		string adsId;

		sbyte rescode = 50;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				coinType = reader.ReadSByte ();
				rescode = reader.ReadSByte ();
				freeCoinRemainTime = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				earn = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				coin = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				// adsId is the last field, and anything after it in the buffer is ignored.
				adsId = GameMessageFactory.ReadUTF8String (reader);
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_FREE_COIN_RES(coinType, rescode, freeCoinRemainTime, earn, coin, adsId);
		});
	}

	/// <summary>
	/// Decodes a standalone server list with the same per-entry layout as the one embedded in the
	/// login reply, and queues it for the UI module.
	/// </summary>
	public void DoHandle_SERVER_LIST_RES(Message msg)
	{
		GameServerPojo[] serverinfos;
		int len = 0;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				serverinfos = new GameServerPojo[len];
				// The loop is bounded by the array length, so a count of 0 produces an empty list
				// and the queued UI call still runs with it.
				for (int i = 0; i < serverinfos.Length; ++i)
				{
					serverinfos[i] = new GameServerPojo();
					serverinfos [i].setServerId (IPAddress.NetworkToHostOrder (reader.ReadInt16 ()));
					serverinfos [i].setName (GameMessageFactory.ReadUTF8String (reader));
					serverinfos [i].setIpAddress (GameMessageFactory.ReadUTF8String (reader));
					serverinfos [i].setState (reader.ReadByte ());
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_SERVER_LIST_RES(serverinfos);
		});
	}

	/// <summary>
	/// 请求角色的英雄
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_USER_LOGIN_RES(Message msg)
	{
		// Career decoding is shared with DoHandle_QUICK_START_RES through initCareers. Here the
		// result goes to the UI module, whereas the quick-start path replaces
		// CareerManage.instance.Careers.
		Career[] careers = initCareers(msg);
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_USER_LOGIN_RES(careers);
		});
	}

	/// <summary>
	/// Reads a 32-bit count and then that many careers. Each career is a key string, a name string,
	/// a length-prefixed array of 16-bit skins, a length-prefixed byte array, a signed Number byte
	/// and an UpLevel byte.
	/// </summary>
	private Career[] initCareers(Message msg){
		Career[] careers;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer)){
			using (BinaryReader reader = new BinaryReader(stream)) {
				int  len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				careers = new Career[len];
				for (int i = 0; i < careers.Length; ++i) {
					careers [i] = new Career ();
					careers [i].Key = GameMessageFactory.ReadUTF8String (reader);
					careers [i].Name = GameMessageFactory.ReadUTF8String (reader);
					int skinLen = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					careers [i].Skin = new short[skinLen];
					for (int j = 0; j < skinLen; j++) {
						careers [i].Skin [j] = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
					}

					// len is overwritten with each career's byte count. This works only because
					// the outer loop tests careers.Length rather than len. Example: with 2
					// careers, the first having 5 upgrade bytes, len becomes 5 but the loop still
					// stops after index 1.
					len = IPAddress.NetworkToHostOrder (reader.ReadInt32());
					careers [i].Upgrade = new byte[len];
					for (int j = 0; j < len; j++) {
						careers [i].Upgrade [j] = reader.ReadByte ();
					}
					
					careers [i].Number = reader.ReadSByte ();
					careers [i].UpLevel = reader.ReadByte ();
				}
			}
		}
		
		// The returned array has exactly the count read first. Each call builds a new array from
		// its own message, and nothing is cached between calls.
		return careers;
	}

	/// <summary>
	/// 玩家角色
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_GET_PLAYERS_RES(Message msg)
	{
		// Decodes a list of summoners, each a 32-bit id, a name string and one level byte, and
		// queues the list for the UI module.
		Summoner[] summoners;
		int len = 0;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				summoners = new Summoner[len];
				for (int i = 0; i < summoners.Length; ++i)
				{
					summoners[i] = new Summoner(  );
					summoners [i].SummonerID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					summoners [i].LOLName = GameMessageFactory.ReadUTF8String (reader);
					// The level is one unsigned byte, so only values from 0 to 255 can arrive
					// here.
					summoners [i].SummonerLevel = reader.ReadByte ();
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_GET_PLAYERS_RES(summoners);
		});
	}

	/// <summary>
	///  玩家选择
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_SELECT_PLAYER_RES(Message msg)
	{
        // Unlike most handlers, this one writes into the shared DataEnvironment summoner while
        // decoding, so those fields change before the queued UI call runs. Only selectType and the
        // hero and skin lists travel through the queue.
        byte selectType;
        short[] availableHeros;
        short[] availableSkins;
		int len = 0;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				selectType = reader.ReadByte();
                
                Summoner summoner = DataEnvironment.m_instance.Summoner;
                // The -1 is the marker that DoHandle_NEXT_LOCATION_REQ tests to set
                // SceneModule.loaded, before that handler overwrites MyCareer from its own
                // payload.
                summoner.MyCareer = -1;         //因为 previous player 不会发英雄类型给客户端，所以这里手动赋值
				summoner.SummonerID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				summoner.LOLName = GameMessageFactory.ReadUTF8String (reader);
				summoner.SummonerLevel = reader.ReadByte();
				summoner.SummonerEXP = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				summoner.SummonerNextLevelEXP = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				// A string, two 32-bit values and another string are read and discarded only to
				// move past them. Removing these reads would shift every later field, starting
				// with the hero count.
				GameMessageFactory.ReadUTF8String (reader);
				reader.ReadInt32 ();
				reader.ReadInt32 ();
				GameMessageFactory.ReadUTF8String (reader);
				// Two length-prefixed lists of 16-bit values follow: available heroes first, then
				// available skins. Each count is converted from network order before it sizes its
				// array.
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				availableHeros = new short[len];
				for (int i = 0; i < len; ++i)
				{
					availableHeros[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				availableSkins = new short[len];
				for (int i = 0; i < len; ++i)
				{
					availableSkins[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_SELECT_PLAYER_RES(selectType, availableHeros, availableSkins);
		});

	}

	/// <summary>
	/// 请求进入大厅
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_ENTER_GAME_RES(Message msg)
	{
		// Decodes the lobby entry reply: a 64-bit battle open time, a game id string and a list of
		// NPCs. They are queued for the scene module rather than the UI module.
		long battleOpenTime;
		string gameid;
		ClientNpc[] npcs;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// battleOpenTime is a full 64-bit field. Reading it with a smaller width would
				// misalign the game id and every NPC after it.
				battleOpenTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				gameid = GameMessageFactory.ReadUTF8String (reader);
				
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				npcs = new ClientNpc[len];
				for (int i = 0; i < npcs.Length; ++i)
				{
					npcs[i] = new ClientNpc();
					npcs[i].Id = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					npcs[i].Title = GameMessageFactory.ReadUTF8String (reader);
					npcs[i].nickName = GameMessageFactory.ReadUTF8String (reader);
					npcs[i].photo = reader.ReadByte();
					npcs[i].Dialog = GameMessageFactory.ReadUTF8String (reader);
					npcs[i].Function = reader.ReadByte();
					npcs[i].Camp = reader.ReadByte();
					npcs[i].ShowStyle = reader.ReadByte();
					npcs[i].Wait = reader.ReadByte();
					// NPC coordinates arrive as 32-bit integers in hundredths, and dividing by
					// 100f gives the float position. Example: 1250 becomes 12.5 and -75 becomes
					// -0.75.
					npcs[i].X = IPAddress.NetworkToHostOrder(reader.ReadInt32()) / 100f;
					npcs[i].Y = IPAddress.NetworkToHostOrder(reader.ReadInt32()) / 100f;
                    npcs[i].Hide = reader.ReadBoolean();
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_ENTER_GAME_RES(battleOpenTime, gameid, npcs);
		});
	}
	
	/// <summary>
	/// 场景周围发生改变
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_AROUND_CHANGE_REQ(Message msg)
	{
		// This handler opens the stream and reader itself instead of using blocks, and closes them
		// after the last field. The decoded arrays are then passed to Handle_AROUND_CHANGE_REQ,
		// which queues the scene update.
		MemoryStream stream = new MemoryStream (msg.m_buffer);
		BinaryReader reader = new BinaryReader (stream);
		
		
		// First of seven sections: entering players. Each has a 16-bit id, name, career byte, dead
		// flag, 32-bit HP and total HP, 16-bit X, Y and direction, camp and bullet id bytes,
		// 16-bit nation code, velocity, invisibility byte, level, bullet speed and transform type.
		int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
		PlayerRole[] enterPlayers = new PlayerRole[len];
		for (int i = 0; i < enterPlayers.Length; ++i) 
		{
			enterPlayers [i] = new PlayerRole ();
			enterPlayers [i].Id = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			enterPlayers [i].LOLName = GameMessageFactory.ReadUTF8String (reader);
			enterPlayers [i].MyCareer = reader.ReadByte ();
			enterPlayers [i].Dead = reader.ReadBoolean ();
			enterPlayers [i].HP = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
			enterPlayers [i].TotalHP = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
			// X, Y and direction are stored as the raw 16-bit values, while velocity and bullet
			// speed further down are divided by 100.
			enterPlayers [i].X = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			enterPlayers [i].Y = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			enterPlayers [i].Direction = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			enterPlayers [i].Camp = reader.ReadSByte ();
			enterPlayers [i].BulletID = reader.ReadSByte ();
			enterPlayers [i].NationCode = IPAddress.NetworkToHostOrder (reader.ReadInt16());
			// Velocity components are 16-bit hundredths, so (150, -50) becomes (1.5, -0.5). They
			// are read into locals first because SetVelocity takes a single Vector2.
			short vx = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			short vy = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			enterPlayers [i].SetVelocity (new Vector2 (vx, vy) / 100f);
			enterPlayers [i].SetInvisible (reader.ReadSByte ());
			enterPlayers [i].Level = reader.ReadByte ();
			enterPlayers [i].BulletSpeed = IPAddress.NetworkToHostOrder (reader.ReadInt16 ()) / 100f;
			enterPlayers [i].TransformType = reader.ReadSByte ();
		}

		// Second section: entering monsters. They are laid out like players but with a type byte
		// in place of name and career, and without bullet id, nation code, invisibility or
		// transform type.
		len = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
		Monster[] enterMonsters = new Monster[len];
		for (int i = 0; i < enterMonsters.Length; ++i)
		{
			enterMonsters[i] = new Monster();
			enterMonsters[i].Id = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			enterMonsters[i].MonsterType = reader.ReadByte ();
			enterMonsters[i].Dead = reader.ReadBoolean ();
			enterMonsters[i].HP = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			enterMonsters[i].TotalHP = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			enterMonsters[i].X = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			enterMonsters[i].Y = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			enterMonsters[i].Direction = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			enterMonsters[i].Camp = reader.ReadSByte();
			short vx = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			short vy = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			enterMonsters[i].SetVelocity(new Vector2(vx, vy) / 100f);
			enterMonsters[i].Level = reader.ReadByte ();
			enterMonsters[i].BulletSpeed = IPAddress.NetworkToHostOrder (reader.ReadInt16 ()) / 100f;
		}
		
		// Third section: summoned effects, each only a 16-bit id and a type byte.
		len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
		EffectSummoned[] effectSummoneds = new EffectSummoned[len];
		for (int i = 0; i < effectSummoneds.Length; i++) {
			effectSummoneds[i] = new EffectSummoned ();
			effectSummoneds[i].Id = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
			effectSummoneds[i].Type = reader.ReadByte();
		}
		
		// Sections four to six are three bare lists of 16-bit ids for players, monsters and
		// effects. They are handed to SceneModule.AddAndRemoveLiving alongside the entering
		// objects.
		len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
		short[] playerId = new short[len];
		for (int i = 0; i < playerId.Length; ++i) {
			playerId [i] = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
		}

		len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
		short[] monsterId = new short[len];
		for (int i = 0; i < monsterId.Length; ++i) {
			monsterId [i] = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
		}

		len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
		short[] effectID = new short[len];
		for (int i = 0; i < effectID.Length; ++i) {
			effectID [i] = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
		}

		// Seventh section: one 64-bit base timestamp shared by every move trace that follows. Each
		// trace stores only a signed 16-bit offset from this base.
		long timestamp = IPAddress.NetworkToHostOrder(reader.ReadInt64());
		len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
		MoveTrace4Client[] moveLivings = new MoveTrace4Client[len];
		for (int i = 0; i < moveLivings.Length; ++i)
		{
			moveLivings[i] = new MoveTrace4Client();
			MoveTrace4Client moveTrace = moveLivings[i];
			
			// Each trace starts with a type byte and a 16-bit id that identify the moving object.
			moveTrace.Type = reader.ReadByte();
			moveTrace.Id = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
			short delayTimestamp = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
			// DestineTimestamp is the base plus the offset, e.g. 50,000 + 30 = 50,030. The offset
			// is signed, so a trace can name a time before the base.
			moveTrace.DestineTimestamp = timestamp + delayTimestamp;
			// This block only produces diagnostics. When TimeHelp.s_serverCurrentTime has already
			// reached the target, a lag above 100 is logged; for example, current 50,200 against
			// target 50,030 gives 170, which is logged. Otherwise a negative offset is reported as
			// an error. Neither branch changes the trace.
			if(TimeHelp.s_serverCurrentTime >= moveTrace.DestineTimestamp){
				long delay = TimeHelp.s_serverCurrentTime - moveTrace.DestineTimestamp;
				if(delay > 100) GameConfig.Log("心跳差" + (TimeHelp.s_serverCurrentTime - timestamp) + "type " + moveTrace.Type + "etc: " + delayTimestamp + "到达延迟:" + delay + "aroundchange");
			}else if(delayTimestamp < 0){
				Debug.LogError(delayTimestamp);
			}
			short x = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
			short y = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
			// Trace points are 16-bit hundredths, so (300, 420) becomes (3.0, 4.2).
			Vector2 point = new Vector2(x, y) / 100f;
			moveTrace.points = point;
		}
		
		// Close and Dispose run only after the last read. The arrays built above do not refer to
		// the stream, so they stay usable after it is released.
		reader.Close ();
		stream.Dispose ();
		
		// The scene work is queued by the private helper near the end of this class, not here.
		Handle_AROUND_CHANGE_REQ (enterPlayers, enterMonsters, effectSummoneds, playerId, monsterId, effectID, moveLivings);
	}
	
	public void DoHandle_OFFLINE_MESSAGE_PUSH_REQ(Message msg)
	{
		// No payload is read. The handler only acknowledges by sending a response built from the
		// request's sequence number, and it sends directly rather than through the event
		// processor.
		m_client.Send(GameMessageFactory.Construct_OFFLINE_MESSAGE_PUSH_RES(msg.m_seqNum));
	}
	
	/// <summary>
	/// 大逃杀查询
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_BF_STATE_REQ(Message msg)
	{
		byte rescode;
		long endTime;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				rescode = reader.ReadByte();
				endTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
			}
		}
	}
	
	/// <summary>
	/// 结算奖励界面
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_REWARD_WINDOW_RE(Message msg)
	{
		byte rescode;
		long updateTime;
		int[] param;
		byte[] data;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				rescode = reader.ReadByte();
				updateTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				param = new int[len];
				for (int i = 0; i < param.Length; ++i)
				{
					param[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				data = new byte[len];
				reader.Read(data, 0, len);
			}
		}
	}
	
	/// <summary>
	/// 收到状态信息
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_MOVETRACE_NOTIFY_REQ(Message msg)
	{
		// Decodes the same timestamp-and-traces block that closes an around-change message, but
		// without the negative-offset check. The result is queued through
		// Handle_MOVETRACE_NOTIFY_REQ.
		using (MemoryStream stream = new MemoryStream (msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader (stream))
			{
				// The base timestamp comes first, then the trace count. Each trace is a type byte,
				// 16-bit id, 16-bit offset, and 16-bit X and Y.
				long timestamp = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				int len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				MoveTrace4Client[] moveTraces = new MoveTrace4Client[len];
				for (int i = 0; i < moveTraces.Length; ++i)
				{
					moveTraces[i] = new MoveTrace4Client();
					moveTraces[i].Type = reader.ReadByte();
					moveTraces[i].Id = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					short delayTimestamp = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					moveTraces[i].DestineTimestamp = timestamp + delayTimestamp;
					// This is lag logging only. Example: base 80,000 and offset 20 give target
					// 80,020; with current time 80,150 the delay is 130, which exceeds 100 and is
					// logged.
					if(TimeHelp.s_serverCurrentTime >= moveTraces[i].DestineTimestamp){
						long delay = TimeHelp.s_serverCurrentTime - moveTraces[i].DestineTimestamp;
						if(delay > 100) GameConfig.Log("心跳差" + (TimeHelp.s_serverCurrentTime - timestamp) + "type " + moveTraces[i].Type + "etc: " + delayTimestamp + "到达延迟:" + delay + "movetracenotify");
					}
					// Positions use the same hundredths scaling as the around-change traces, so
					// 250 becomes 2.5.
					short x = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					short y = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					Vector2 point = new Vector2(x, y) / 100f;
					moveTraces[i].points = point;
				}
				
				// This is called while the reader is still open, but the helper only queues the
				// array that has already been built.
				Handle_MOVETRACE_NOTIFY_REQ (moveTraces);
			}
		}
	}
	
	public void DoHandle_QUERY_RANDNAME_RES(Message msg)
	{
		string randname;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// The reply is a single string, queued for the UI module.
				randname = GameMessageFactory.ReadUTF8String(reader);
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_RANDNAME_RES(randname);
		});
	}
	
	/// <summary>
	/// 图信息
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_TOPOLOGICALDIAGRAM_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				string[] nodeNames;
				int len = 0;
				
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				nodeNames = new string[len];
				for (int i = 0; i < nodeNames.Length; ++i)
				{
					nodeNames[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] gameFileNames = new string[len];
				for (int i = 0; i < gameFileNames.Length; ++i)
				{
					gameFileNames[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				byte[] scriptBytes = new byte[len];
				reader.Read(scriptBytes, 0, len);
				
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] nodeRx = new short[len];
				for (int i = 0; i < nodeRx.Length; ++i)
				{
					nodeRx[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
			}
		}
		
	}
	
	
	/// <summary>
	/// 系统通知
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_SYSTEM_VIN_REQ(Message msg)
	{
		string content = string.Empty;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				content = GameMessageFactory.ReadUTF8String(reader);
			}
		}
	}

	/// <summary>
	/// 系统提示
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_SYSTEM_ALERT_REQ(Message msg)
	{
		string content = string.Empty;
		using (MemoryStream stream = new MemoryStream (msg.m_buffer)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				// The payload is a single string, queued for the UI module's alert handler.
				content = GameMessageFactory.ReadUTF8String (reader);
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_SYSTEM_ALERT_REQ(content);
		});
	}
	
	/// <summary>
	/// Decodes a floating-number notice: target type byte, 32-bit target id, 16-bit number, number
	/// type byte, 16-bit skill id and 32-bit view id, in that order. The number is signed 16-bit,
	/// so it ranges from -32,768 to 32,767.
	/// </summary>
	public void DoHandle_FLOAT_NUMBER_NOTIFY_REQ(Message msg)
	{
		byte targetType;
		int targetId;
		short number;
		byte numberType;
		short skillID;
		int viewID;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				targetType = reader.ReadByte();
				targetId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				number = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				numberType = reader.ReadByte();
				skillID = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				viewID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_FLOAT_NUMBER_NOTIFY_REQ(targetType, targetId, number, numberType, skillID, viewID);
		});

	}
	
	/// <summary>
	/// 背包中背包格子发生改变
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_KNAPSACK_CELL_NOTIFY_REQ(Message msg)
	{
		// Decodes one changed backpack cell: a knapsack type byte, a 32-bit cell index and one
		// item. The item layout is article id, Number byte, Bound flag, EnhanceLevel byte, 64-bit
		// OverTime and length-prefixed 32-bit Inbeds. It is repeated in the chat, backpack query
		// and equipment table handlers.
		byte knapsackType;
		int cellIndex;
		Item changedItem;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				knapsackType = reader.ReadByte();
				cellIndex = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				changedItem = new Item();
				changedItem.ArticleId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				// Number is a single unsigned byte, so a cell's value on the wire is limited to 0
				// to 255.
				changedItem.Number = reader.ReadByte();
				changedItem.Bound = reader.ReadBoolean();
				changedItem.EnhanceLevel = reader.ReadByte();
				changedItem.OverTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				int[] inbeds = new int[len];
				for (int i = 0; i < inbeds.Length; ++i)
				{
					inbeds[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				changedItem.Inbeds = inbeds;
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_KNAPSACK_CELL_NOTIFY_REQ(knapsackType, cellIndex, changedItem);
				});
			}
		}
	}
	
	/// <summary>
	/// 单目标技能广播
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_TARGET_SKILL_BROADCAST_REQ(Message msg)
	{
		// Caster and target are each a type byte plus a 32-bit id, followed by a 16-bit skill id
		// and a level byte. All six values are queued for the scene module unchanged.
		byte casterType;
		int casterId;
		byte targetType;
		int targetId;
		short skillId;
		byte skillLevel;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				casterType = reader.ReadByte();
				casterId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				targetType = reader.ReadByte();
				targetId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				skillId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				skillLevel = reader.ReadByte();
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_TARGET_SKILL_BROADCAST_REQ(casterType, casterId, targetType, targetId, skillId, skillLevel);
		});
	}
	
	/// <summary>
	/// 地面技能广播
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_GROUND_SKILL_BROADCAST_REQ(Message msg)
	{
		// Here the caster id, position and direction are all 16-bit, unlike the 32-bit ids of the
		// target-skill broadcast. The coordinates are passed on unscaled.
		byte casterType;
		short casterId;
		short casterX;
		short casterY;
		short direction;
		short skillId;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				casterType = reader.ReadByte();
				casterId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				casterX = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				casterY = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				direction = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				skillId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_GROUND_SKILL_BROADCAST_REQ(casterType, casterId, casterX, casterY, direction, skillId);
		});
	}
	
	/// <summary>
	/// 单目标光效转播
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_TARGET_EFFECT_BROADCAST_REQ(Message msg)
	{
		// skillID and ownerID are 32-bit here and direction is 16-bit. All six values go to the
		// scene module exactly as read.
		byte targetType;
		int targetId;
		byte effect;
		int skillID;
		short direction;
		int ownerID;

		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				targetType = reader.ReadByte();
				targetId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				effect = reader.ReadByte();
				skillID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				direction = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				ownerID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_TARGET_EFFECT_BROADCAST_REQ(targetType, targetId, effect, skillID, direction, ownerID);
		});
	}
	
	/// <summary>
	/// 地面光效转播
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_GROUND_EFFECT_BROADCAST_REQ(Message msg)
	{
		int ownerID;
		int targetX;
		int targetY;
		byte effect;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				ownerID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				targetX = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				targetY = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				effect = reader.ReadByte();
			}
		}
		// Target coordinates are 32-bit hundredths and are scaled inside the queued call, e.g.
		// 2,050 becomes 20.5. The owner id and effect byte pass through unchanged.
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_GROUND_EFFECT_BROADCAST_REQ(ownerID, targetX / 100f, targetY / 100f, effect);
		});
	}
	
	
	public void DoHandle_ADD_BUFF_REQ(Message msg)
	{
		short buffID;
		long endTime;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				buffID = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				endTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
			}
		}
	}
	
	public void DoHandle_REMOVE_BUFF_REQ(Message msg)
	{
		short buffID;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				buffID = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			}
		}
	}
	
	/// <summary>
	/// 设置位置
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_SET_POSITION_REQ(Message msg)
	{
		// Decodes a forced position for one object: type byte, 16-bit id, 64-bit stop time, and
		// 16-bit X and Y. Unlike the move traces, X and Y are handed over unscaled.
		byte objectType;
		short id;
		long stopTime;
		short currentX;
		short currentY;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				objectType = reader.ReadByte();
				id = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				stopTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				currentX = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				currentY = IPAddress.NetworkToHostOrder(reader.ReadInt16());
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_SET_POSITION_REQ(objectType, id, stopTime, currentX, currentY);
		});
	}
    
	/// <summary>
	/// 开始转换地图
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_NEXT_LOCATION_REQ(Message msg)
	{
		// Decodes a map transfer: the target location, monster and NPC type lists, camp, team code
		// and the full stat block of the local player. The stat block is written straight into the
		// shared summoner during decoding. Only the location, the type lists and the team code are
		// applied in the queued action.
		string teamcode;
		Location nextlocation = new Location();
		int[] monsterTypes;
        int[] npcShowTypes;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				nextlocation.MapName = GameMessageFactory.ReadUTF8String(reader);
                // Location X, Y and size are 16-bit here. DoHandle_REPLAY_LOCATION_REQ reads its X
                // and Y as 32-bit, so the two location layouts differ.
                nextlocation.X = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
				nextlocation.Y = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
				nextlocation.mapWidth = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
				nextlocation.mapHeight = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
				int len = 0;
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				monsterTypes = new int[len];
				for (int i = 0; i < monsterTypes.Length; ++i)
				{
					monsterTypes[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
                len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                npcShowTypes = new int[len];
                for (int i = 0; i < npcShowTypes.Length; ++i)
                {
                    npcShowTypes[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                }

                // camp is read here but assigned to the player only at the end, after the rest of
                // the stat block.
                sbyte camp = reader.ReadSByte();
				teamcode = GameMessageFactory.ReadUTF8String(reader);

				Summoner player = DataEnvironment.m_instance.Summoner;
				int myCareer = player.MyCareer;
				// A MyCareer of -1 is the marker set by DoHandle_SELECT_PLAYER_RES. The test must
				// come before the career byte below overwrites MyCareer, or this branch could no
				// longer see the marker.
				if (myCareer == -1) {
					SceneModule.loaded = true;
				}
				
				player.Id = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				player.MyCareer = reader.ReadByte();
				player.HP = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.TotalHP = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.Mp = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.TotalMP = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.NextLevelExp = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.Exp = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.HpRecoverBase = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				player.MpRecoverBase = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				// The unnamed reads in this block (a byte here, a 16-bit value and another byte
				// below) are there only to keep alignment. Each following field depends on their
				// exact sizes.
				reader.ReadByte();
				player.Defence = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				player.Resistance = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				player.CriticalHit = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				player.Firm = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt16());
				reader.ReadInt16();
				// Speed is sent in hundredths, e.g. 350 becomes 3.5. It is applied through
				// SetSpeed rather than by assigning a field.
				player.SetSpeed(IPAddress.NetworkToHostOrder (reader.ReadInt16())/100f);
				player.Aura = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.EncloseEffect = System.Net.IPAddress.NetworkToHostOrder (reader.ReadInt32());
				player.HeadEffect = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				reader.ReadByte();
				player.Dead = reader.ReadBoolean();
				// Skill levels are a length-prefixed byte array that replaces the player's
				// previous array outright.
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				byte[] skillLevels = new byte[len];
				for (int i=0;i<len;i++){
					skillLevels[i] = reader.ReadByte();
				}
				player.SkillLevels = skillLevels;
				player.Level = reader.ReadByte ();
				player.Energy = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
				player.TotalEnergy = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
				// AttackFps is divided by 1000, so 1,250 becomes 1.25.
				player.AttackFps = IPAddress.NetworkToHostOrder (reader.ReadInt16 ())/1000f;
				player.Camp = camp;
			}
		}
		
		m_eventProcessor.QueueEvent(() => {
			// Team code handling runs in the queued action. The full string is kept as
			// uniqueTeamCode and the part before the first '$' as currentTeamCode. Example:
			// "A12$99" gives "A12", while a string without '$' is kept whole because Split then
			// returns a single element.
			DataEnvironment.m_instance.uniqueTeamCode = teamcode;
			DataEnvironment.m_instance.currentTeamCode = teamcode.Split('$')[0];
			GlobalManage.m_globaManage.m_sceneModule.Handle_NEXT_LOCATION_REQ(nextlocation, monsterTypes, npcShowTypes);
		});

	}

	/// <summary>
	/// Decodes a confirmation prompt: a 32-bit id, a description string and a length-prefixed list
	/// of option strings, queued for the UI module.
	/// </summary>
	public void DoHandle_CONFIRM_WINDOW_REQ(Message msg)
	{
		int id;
		string descriptionInUUB;
		string[] options;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer)) 
		{
			using (BinaryReader reader = new BinaryReader(stream)) 
			{
				id = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				descriptionInUUB = GameMessageFactory.ReadUTF8String(reader);
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				options = new string[len];
				for (int i = 0; i < options.Length; ++i)
				{
					options[i] = GameMessageFactory.ReadUTF8String(reader);
				}

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_CONFIRM_WINDOW_REQ(id, descriptionInUUB, options);
				});
			}
		}
	}

	/// <summary>
	/// 聊天消息转发
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_MESSAGE_PUSH_REQ(Message msg)
	{
		// Decodes a chat message header (channel, 64-bit time, sender id, career and name,
		// receiver id and name, text) followed by attached items in the shared item layout. Two
		// Debug.Log calls report the arrival and the text.
		Item[] items;
		ChatMessage chatMessage = new ChatMessage();

		Debug.Log ("接受到服务器推送的消息");
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				chatMessage.ChatChannel = reader.ReadByte();
				chatMessage.ChatTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				chatMessage.SenderId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				chatMessage.SenderCareer = reader.ReadByte();
				chatMessage.SenderName = GameMessageFactory.ReadUTF8String(reader);
				chatMessage.ReceiverId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				chatMessage.ReceiverName = GameMessageFactory.ReadUTF8String(reader);
				chatMessage.MessageText = GameMessageFactory.ReadUTF8String(reader);
				Debug.Log ("chatMessage.MessageText:"+chatMessage.MessageText);
				int len = 0;
				//item
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				items = new Item[len];
				for (int i = 0; i < items.Length; ++i)
				{
					items[i] = new Item();
					items[i].ArticleId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					items[i].Number = reader.ReadByte();
					items[i].Bound = reader.ReadBoolean();
					items[i].EnhanceLevel = reader.ReadByte();
					items[i].OverTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
					// len is reused for each item's inlay count. The outer loop tests
					// items.Length, so the overwrite does not change how many items are read.
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					int[] inbeds = new int[len];
					for (int j = 0; j < inbeds.Length; ++j)
					{
						inbeds[j] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					}
					items[i].Inbeds = inbeds;
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_MESSAGE_PUSH_REQ(chatMessage, items);
		});

	}
	
	/// <summary>
	/// 去除冷却时间
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_REMOVE_COOLDOWN_REQ(Message msg)
	{
		int skillID;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				skillID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
		}

		m_eventProcessor.QueueEvent(() => {

		});
	}
	
	/// <summary>
	/// 职业技能返回
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_CAREER_SKILL_RES(Message msg)
	{
		// Reads a hero id, a base attack skill id, two strings and a signed summoner skill byte,
		// and queues them for the scene module.
		int heroID;
		int baseAttackSkillID;
		string ability;
		string abilityDesc;
		sbyte summonerSkillID;
		SkillInfo[] skillInfos;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				heroID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				baseAttackSkillID = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				ability = GameMessageFactory.ReadUTF8String(reader);
				abilityDesc = GameMessageFactory.ReadUTF8String(reader);
				summonerSkillID = reader.ReadSByte();
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_CAREER_SKILL_RES(heroID, baseAttackSkillID, ability, abilityDesc, summonerSkillID);
		});

	}
	
	/// <summary>
	/// 返回物品查询
	/// </summary>
	public void DoHandle_QUERY_ARTICLE_RES(Message msg)
	{
		// Article layout: 32-bit id, type byte, 16-bit icon, color byte, name and description
		// strings, material and article type bytes, and a 32-bit sell price.
		Article article;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				article = new Article ();
				article.Id = IPAddress.NetworkToHostOrder (reader.ReadInt32());
				article.Otype = reader.ReadByte();
				article.Icon = IPAddress.NetworkToHostOrder (reader.ReadInt16());
				article.ColorType = reader.ReadByte();
				article.Name = GameMessageFactory.ReadUTF8String (reader);
				article.Description = GameMessageFactory.ReadUTF8String (reader);
				
				article.Material = reader.ReadByte();
				article.ArticleType = reader.ReadByte();
				article.SellPrice = IPAddress.NetworkToHostOrder (reader.ReadInt32());
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_ARTICLE_RES(article);
		});

	}
	
	/// <summary>
	/// 返回可使用物品
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_USEABLEITEM_RES(Message msg)
	{
	    // Uses the article layout with three extra fields after the description (a 16-bit value, a
	    // string and a 64-bit value), which are read and dropped. The result goes to the same UI
	    // handler as DoHandle_QUERY_ARTICLE_RES.
	    Article  article = null ;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
                article = new Article();
                article.Id = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                article.Otype = reader.ReadByte();
                article.Icon = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                article.ColorType = reader.ReadByte();
                article.Name = GameMessageFactory.ReadUTF8String(reader);
                article.Description = GameMessageFactory.ReadUTF8String(reader);
                System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                GameMessageFactory.ReadUTF8String(reader);
                System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt64());
                article.Material = reader.ReadByte();
                article.ArticleType = reader.ReadByte();
                article.SellPrice = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_ARTICLE_RES(article);
		});

	}
	
	/// <summary>
	/// 查询背包返回
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_KNAPSACK_RES(Message msg)
	{
		// A knapsack type byte, then a length-prefixed list of items in the shared item layout.
		// len is reused per item, as in the chat handler, while the loop tests items.Length.
		byte knapsackType;
		Item[] items;
		int len = 0;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				knapsackType = reader.ReadByte();
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				items = new Item[len];
				for (int i = 0; i < items.Length; ++i)
				{
					items[i] = new Item();
					items[i].ArticleId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					items[i].Number = reader.ReadByte();
					items[i].Bound = reader.ReadBoolean();
					items[i].EnhanceLevel = reader.ReadByte();
					items[i].OverTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					int[] inbeds = new int[len];
					for (int j = 0; j < inbeds.Length; ++j)
					{
						inbeds[j] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					}
					items[i].Inbeds = inbeds;
				}
			}
		}
		
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_KNAPSACK_RES(knapsackType, items);
		});

	}
	
	/// <summary>
	/// 查询装备返回
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_EQUIPMENT_RES(Message msg)
	{
		// The equipment layout extends the article header with a 16-bit level limit, equipment
		// type and cell bytes, and one skipped byte. It then reads material, type, price and a
		// list of improvement strategies.
		Equipment equipment;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				equipment = new Equipment();
				equipment.Id = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				equipment.Otype = reader.ReadByte();
				equipment.Icon = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				equipment.ColorType = reader.ReadByte();
				
				equipment.Name = GameMessageFactory.ReadUTF8String (reader);
				equipment.Description = GameMessageFactory.ReadUTF8String (reader);
				equipment.LevelLimit = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				equipment.EquipmentType = reader.ReadByte();
				equipment.EquipmentCell = reader.ReadByte();
				reader.ReadByte();
				
				equipment.Material = reader.ReadByte();
				equipment.ArticleType = reader.ReadByte();
				equipment.SellPrice = IPAddress.NetworkToHostOrder(reader.ReadInt32());

				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				ImprovementStrategy[] strategies = new ImprovementStrategy[len];
				// count takes a copy of the strategy total before the loop, because len is
				// overwritten with each strategy's value count. Example: with 3 strategies, the
				// first having 4 values, len becomes 4 but count stays 3.
				for (int i = 0, count = len; i < count; ++i)
				{
					strategies[i] = new ImprovementStrategy();
					strategies[i].PropertyId = reader.ReadByte();
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					short[] values = new short[len];
					for (int j = 0; j < len; ++j)
					{
						values[j] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					}
					strategies[i].Values = values;
					strategies[i].EnhanceLevel = reader.ReadByte();
				}
				equipment.Strategies = strategies;
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_EQUIPMENT_RES(equipment);
		});

		
	}
	
	/// <summary>
	/// 查询装备栏返回
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_EQUIPMENT_TABLE_RES(Message msg)
	{
		int playerId;
		Item[] items;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A 32-bit player id is followed by that player's items in the shared item layout,
				// and both are queued for the UI module together.
				playerId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				items = new Item[len];
				for (int i = 0; i < items.Length; ++i)
				{
					items[i] = new Item();
					items[i].ArticleId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					items[i].Number = reader.ReadByte();
					items[i].Bound = reader.ReadBoolean();
					items[i].EnhanceLevel = reader.ReadByte();
					items[i].OverTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					int[] inbeds = new int[len];
					for (int j = 0; j < inbeds.Length; ++j)
					{
						inbeds[j] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					}
					items[i].Inbeds = inbeds;
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_EQUIPMENT_TABLE_RES(playerId, items);
		});

	}
	
	/// <summary>
	/// 装备栏格子发生改变
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_EQUIPMENT_TABLE_NOTIFY_REQ(Message msg)
	{
		byte cellIndex;
		Item item;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// One changed equipment slot: a byte index from 0 to 255, followed by one item in
				// the shared layout.
				cellIndex = reader.ReadByte();
				item = new Item();
				item.ArticleId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				item.Number = reader.ReadByte();
				item.Bound = reader.ReadBoolean();
				item.EnhanceLevel = reader.ReadByte();
				item.OverTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				int[] inbeds = new int[len];
				for (int i = 0; i < inbeds.Length; ++i)
				{
					inbeds[i] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				item.Inbeds = inbeds;
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_EQUIPMENT_TABLE_NOTIFY_REQ(cellIndex, item);
		});

	}

	public void DoHandle_AROUND_FIELD_CHANGE_REQ(Message msg)
	{
		// Each change event names its object with a type byte and a 32-bit id, then gives a field
		// id, a value type and a length-prefixed raw byte block. The bytes are stored undecoded
		// alongside ValueType.
		FieldChangeEvent[] changeEvents;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				changeEvents = new FieldChangeEvent[len];
				for (int i = 0; i < changeEvents.Length; ++i)
				{
					changeEvents[i] = new FieldChangeEvent();
					changeEvents[i].ObjectType = reader.ReadByte();
					changeEvents[i].ObjectId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					changeEvents[i].FieldId = reader.ReadByte();
					changeEvents[i].ValueType = reader.ReadByte();
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    byte[] data = new byte[len];
                    reader.Read(data, 0, len);
                    changeEvents[i].ValueData = data;
				}
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_AROUND_FIELD_CHANGE_REQ(changeEvents);
		});
	}
	
	public void DoHandle_QUERY_ACTIVE_SKILL_RES(Message msg)
	{
		int activeSkillNumber;
		int buffNumber;
		SkillInfo[] skillInfos;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Two 32-bit counts, queued for the scene module.
				activeSkillNumber = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				buffNumber = IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_QUERY_ACTIVE_SKILL_RES(activeSkillNumber, buffNumber);
		});
	}

	/// <summary>
	/// 主动技能数据返回
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_ACTIVE_SKILL_DATA_REQ(Message msg)
	{
        // Decodes three skill tables in a fixed order: line-effect skills, range skills and self
        // skills, each length-prefixed. All three are queued in one scene-module call.
        LineEffectSkill[] lineEffectSkills;
        RangeSkill[] rangeSkills;
        SelfSkill[] selfSkills;
		int len = 0;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
                len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                lineEffectSkills = new LineEffectSkill[len];
                for (int i = 0; i < lineEffectSkills.Length; ++i)
                {
                    lineEffectSkills[i] = new LineEffectSkill();
                    lineEffectSkills[i].Id = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    // Effect range is 16-bit hundredths, e.g. 450 becomes 4.5; the range and self
                    // tables below use the same scaling.
                    lineEffectSkills[i].EffectRange = IPAddress.NetworkToHostOrder(reader.ReadInt16()) / 100f;
                    lineEffectSkills[i].MotionStyle = reader.ReadSByte();
                    lineEffectSkills[i].SelectTargetType = reader.ReadByte();
                    lineEffectSkills[i].TargetCamp = reader.ReadByte();
                    // len is overwritten by each nested list count. The outer loop stays correct
                    // because it tests lineEffectSkills.Length.
                    len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    lineEffectSkills[i].EffectType = new int[len];
                    for (int j = 0; j < len; j++)
                        lineEffectSkills[i].EffectType[j] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    lineEffectSkills[i].Number = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    lineEffectSkills[i].Angle = new int[len];
                    for (int j = 0; j < len; j++)
                        lineEffectSkills[i].Angle[j] = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    // Two booleans are skipped here and one for range skills below, while self
                    // skills have none. The three tables therefore differ in layout and are read
                    // by separate loops.
                    reader.ReadBoolean();
                    reader.ReadBoolean();
                    lineEffectSkills[i].MotionGFX = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    // Prepare time arrives as a 32-bit integer divided by 1000, e.g. 750 becomes
                    // 0.75. AnimationClipTime just below is kept as the raw integer.
                    lineEffectSkills[i].MotionPrepareTime = IPAddress.NetworkToHostOrder(reader.ReadInt32()) / 1000f;
                    lineEffectSkills[i].ShakeCamera = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    lineEffectSkills[i].AnimationClipTime = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					lineEffectSkills[i].isDamageSkill = reader.ReadBoolean();
					lineEffectSkills[i].nextSkill = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					lineEffectSkills[i].interval = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					lineEffectSkills[i].shootForce = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					lineEffectSkills[i].bulletScale = new float[len];
					for (int j = 0; j < len; j++) {
						// Bullet scale uses a divisor of 30, not 100, so 45 becomes 1.5.
						lineEffectSkills[i].bulletScale[j] = IPAddress.NetworkToHostOrder(reader.ReadInt16()) / 30f;
					}
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					lineEffectSkills[i].fireSpeed = new short[len];
					for(int j = 0; j < len; j ++){
						lineEffectSkills[i].fireSpeed[j] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					}
                }


                len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                rangeSkills = new RangeSkill[len];
                for (int i = 0; i < rangeSkills.Length; ++i)
                {
                    rangeSkills[i] = new RangeSkill();
                    rangeSkills[i].Id = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    rangeSkills[i].EffectRange = IPAddress.NetworkToHostOrder(reader.ReadInt16()) / 100f;
                    rangeSkills[i].MotionStyle = reader.ReadSByte();
                    rangeSkills[i].SelectTargetType = reader.ReadByte();
                    rangeSkills[i].TargetCamp = reader.ReadByte();
                    reader.ReadBoolean();
                    rangeSkills[i].MotionGFX = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    rangeSkills[i].MotionPrepareTime = IPAddress.NetworkToHostOrder(reader.ReadInt32()) / 1000f;
                    rangeSkills[i].ShakeCamera = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    rangeSkills[i].AnimationClipTime = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					rangeSkills[i].isDamageSkill = reader.ReadBoolean();
                    // Range skills carry a 32-bit HitEffect after isDamageSkill, which the other
                    // two tables do not.
                    rangeSkills[i].HitEffect = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					rangeSkills[i].nextSkill = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					rangeSkills[i].interval = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
                
                len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                selfSkills = new SelfSkill[len];
                for (int i = 0; i < selfSkills.Length; ++i)
                {
                    selfSkills[i] = new SelfSkill();
                    selfSkills[i].Id = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    selfSkills[i].EffectRange = IPAddress.NetworkToHostOrder(reader.ReadInt16()) / 100f;
                    selfSkills[i].MotionStyle = reader.ReadSByte();
                    // Self skills have a single EffectType byte instead of the line skills' array
                    // of 32-bit effect types, and they have no target selection or camp fields.
                    selfSkills[i].EffectType = reader.ReadByte();
                    selfSkills[i].MotionGFX = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    selfSkills[i].MotionPrepareTime = IPAddress.NetworkToHostOrder(reader.ReadInt32()) / 1000f;
                    selfSkills[i].ShakeCamera = IPAddress.NetworkToHostOrder(reader.ReadInt32());
                    selfSkills[i].AnimationClipTime = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					selfSkills[i].isDamageSkill = reader.ReadBoolean();
					selfSkills[i].nextSkill = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					selfSkills[i].interval = IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
				
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_ACTIVE_SKILL_DATA_REQ(lineEffectSkills, rangeSkills, selfSkills);
		});
	}
	
	/// <summary>
	/// 本人发生改变
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_SELF_CHANGE_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				int len = 0;
				// Uses the same change-event format as the around-field change, but without the
				// object type and id. The list goes to Handle_SELF_CHANGE_REQ.
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				FieldChangeEvent[] changeEvents = new FieldChangeEvent[len];
				for (int i = 0; i < changeEvents.Length; ++i)
				{
					changeEvents[i] = new FieldChangeEvent();
					changeEvents[i].FieldId = reader.ReadByte();
					changeEvents[i].ValueType = reader.ReadByte();
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					byte[] data = new byte[len];
					reader.Read(data, 0, len);
					changeEvents[i].ValueData = data;
				}

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_SELF_CHANGE_REQ(changeEvents);
				});
			}
		}
		
		
	}

	public void DoHandle_OFF_LINE_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// An operation byte and a description string, queued for the UI module.
				byte operation = reader.ReadByte();
				string description = GameMessageFactory.ReadUTF8String(reader);

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_OFF_LINE_RES(operation, description);
				});
			
			}
		}
	}

	public void DoHandle_GET_ACCEPTABLE_TASK_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Reads a list of task keys and one further key. In a single queued action it
				// hands them to the scene module and then refreshes the NPC task notes, so the
				// refresh runs after the new lists have been passed on.
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] taskKeys = new string[len];
				for (int i = 0; i < taskKeys.Length; ++i)
				{
					taskKeys[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				string futureTaskKey = GameMessageFactory.ReadUTF8String(reader);

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_GET_ACCEPTABLE_TASK_RES(taskKeys, futureTaskKey);
					DataEnvironment.m_instance.TaskAgent.UpdateNPCTaskNote();
				});
			}
		}
	}
	
	public void DoHandle_ADD_ACCEPTABLE_TASK_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Logs its own name and queues one task key for the scene module. The remove
				// variant below has the identical layout.
				Debug.Log("DoHandle_ADD_ACCEPTABLE_TASK_REQ");
				string taskKey = GameMessageFactory.ReadUTF8String(reader);
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_ADD_ACCEPTABLE_TASK_REQ(taskKey);
				});
			}
		}
	}
	
	public void DoHandle_REMOVE_ACCEPTABLE_TASK_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				Debug.Log("DoHandle_REMOVE_ACCEPTABLE_TASK_REQ");
				string taskKey = GameMessageFactory.ReadUTF8String(reader);
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_REMOVE_ACCEPTABLE_TASK_REQ(taskKey);
				});
			}
		}
	}

	public void DoHandle_TASK_INFO_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Decodes a full task definition in a long fixed order: names and type, levels,
				// start and end NPC with map and 32-bit coordinates, four description strings,
				// rewards, two 64-bit values, then the goal list. The finished Task is saved
				// locally through the task manager in a queued action.
				Task task = new Task ();
				task.Key = GameMessageFactory.ReadUTF8String (reader);
				task.Name = GameMessageFactory.ReadUTF8String (reader);
				task.TaskSortName = GameMessageFactory.ReadUTF8String (reader);
				task.TaskType = reader.ReadByte ();
				
				task.TaskLevel = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.MinPlayerLevel = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.StartNPC = GameMessageFactory.ReadUTF8String (reader);
				task.DisplayMapName = GameMessageFactory.ReadUTF8String (reader);
				task.StartMapName = GameMessageFactory.ReadUTF8String (reader);
				task.StartNpcX = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.StartNpcY = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.EndNPC = GameMessageFactory.ReadUTF8String (reader);
				task.EndMapName = GameMessageFactory.ReadUTF8String (reader);
				task.EndNpcX = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.EndNpcY = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.TaskDescription = GameMessageFactory.ReadUTF8String (reader);
				task.TaskAcceptDescription = GameMessageFactory.ReadUTF8String (reader);
				task.TaskNotFinishDescription = GameMessageFactory.ReadUTF8String (reader);
				task.TaskFinishDescription = GameMessageFactory.ReadUTF8String (reader);
				
				task.RewardMoneyType = reader.ReadByte ();
				task.RewardMoney = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				task.RewardExp = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				// Reward article ids, their byte counts and career reward ids are three separately
				// length-prefixed arrays, and articleLen is reused for each of them.
				int articleLen = IPAddress.NetworkToHostOrder (reader.ReadInt32());
				task.RewardArticleIds = new int[articleLen];
				for (int i = 0; i < articleLen; ++i) {
					task.RewardArticleIds [i] = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				}
				articleLen = IPAddress.NetworkToHostOrder (reader.ReadInt32());
				task.RewardArticleCounts = new byte[articleLen];
				for (int i = 0; i < articleLen; ++i) {
					task.RewardArticleCounts [i] = reader.ReadByte ();
				}
				articleLen = IPAddress.NetworkToHostOrder (reader.ReadInt32());
				task.CareerRewordArticleIds = new int[articleLen];
				for (int i = 0; i < articleLen; ++i) {
					task.CareerRewordArticleIds [i] = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				}
				task.OverTime = IPAddress.NetworkToHostOrder (reader.ReadInt64 ());
				task.CrcNumber = IPAddress.NetworkToHostOrder (reader.ReadInt64 ());
				
				// Each goal is a name, a 16-bit amount, a type byte, a map name, and 32-bit X and
				// Y.
				int goalLen = IPAddress.NetworkToHostOrder (reader.ReadInt32());
				TaskGoal[] goals = new TaskGoal[goalLen];
				for (int i = 0; i < goalLen; ++i) {
					goals [i] = new TaskGoal ();
					goals [i].GoalName = GameMessageFactory.ReadUTF8String (reader);
					goals [i].GoalAmount = IPAddress.NetworkToHostOrder (reader.ReadInt16 ());
					goals [i].GoalType = reader.ReadByte ();
					goals [i].MapName = GameMessageFactory.ReadUTF8String (reader);
					goals [i].X = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
					goals [i].Y = IPAddress.NetworkToHostOrder (reader.ReadInt32 ());
				}
				task.Goals = goals;
				
				m_eventProcessor.QueueEvent(() => {
					DataEnvironment.m_instance.TaskManager.saveTaskToLocal(task);
				});
			}
		}
	}

	public void DoHandle_TASK_ENTITY_NOTIFY_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
                Debug.Log("DoHandle_TASK_ENTITY_NOTIFY_REQ");
				// A progress update for one task: key, length-prefixed 16-bit goal amounts and a
				// status byte. DoHandle_ADD_TASK_ENTITY_REQ uses the same fields plus a 64-bit
				// accept time.
				string taskKey = GameMessageFactory.ReadUTF8String(reader);
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] goalProcessAmount = new short[len];
				for (int i = 0; i < len; ++i) {
					goalProcessAmount[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				byte status = reader.ReadByte();
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_TASK_ENTITY_NOTIFY_REQ(taskKey, goalProcessAmount, status);
				});
			}
		}
	}
	
	public void DoHandle_ADD_TASK_ENTITY_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				TaskEntity taskEntity = new TaskEntity();
				taskEntity.TaskKey = GameMessageFactory.ReadUTF8String(reader);
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				taskEntity.GoalProcessAmount = new short[len];
				for (int i = 0; i < len; ++i) {
					taskEntity.GoalProcessAmount[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				taskEntity.Status = reader.ReadByte();
				taskEntity.AcceptTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_ADD_TASK_ENTITY_REQ(taskEntity);
				});
			}
		}
	}
	
	public void DoHandle_REMOVE_TASK_ENTITY_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				string taskKey = GameMessageFactory.ReadUTF8String(reader);
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_REMOVE_TASK_ENTITY_REQ(taskKey);
				});
			}
		}
	}
	
	public void DoHandle_QUERY_TASK_PAK_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A list of task entities, each in the add-entity layout. amountLen is a separate
				// variable, so the outer count len is never overwritten.
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				TaskEntity[] taskEntitys = new TaskEntity[len];
				for (int i = 0; i < len; ++i)
				{
					taskEntitys[i] = new TaskEntity();
					taskEntitys[i].TaskKey = GameMessageFactory.ReadUTF8String(reader);
					int amountLen = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					taskEntitys[i].GoalProcessAmount = new short[amountLen];
					for (int j = 0; j < amountLen; ++j)
					{
						taskEntitys[i].GoalProcessAmount[j] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					}
					taskEntitys[i].Status = reader.ReadByte();
					taskEntitys[i].AcceptTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				}
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_QUERY_TASK_PAK_RES(taskEntitys);
				});
			}
		}
	}
	
	public void DoHandle_ACHIEVE_TASK_ENTITY_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				string taskKey = GameMessageFactory.ReadUTF8String(reader);
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_ACHIEVE_TASK_ENTITY_REQ(taskKey);
				});
			}
		}
	}
	
	/// <summary>
	/// 战场开启的消息
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_BATTLE_FIELD_OPEN_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// The payload is only a 64-bit close time, queued for the scene module.
				long closeTime = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_BATTLE_FIELD_OPEN_REQ(closeTime);
				});
			}
		}
		
	}
	
	/// <summary>
	/// 返回战场信息
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_QUERY_BATTLEFIELDS_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Six independent length-prefixed arrays are read in this order: names, level
				// limits, soldiers, attacker names, defender names and descriptions. They are
				// passed on as separate arrays, so any pairing by index happens in the scene
				// module.
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] bfNames = new string[len];
				for (int i = 0; i < bfNames.Length; ++i)
				{
					bfNames[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] levelLimits = new short[len];
				for (int i = 0; i < levelLimits.Length; ++i)
				{
					levelLimits[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] soldiers = new short[len];
				for (int i = 0; i < soldiers.Length; ++i)
				{
					soldiers[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] atkNames = new string[len];
				for (int i = 0; i < atkNames.Length; ++i)
				{
					atkNames[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] defNames = new string[len];
				for (int i = 0; i < defNames.Length; ++i)
				{
					defNames[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string[] descriptions = new string[len];
				for (int i = 0; i < descriptions.Length; ++i)
				{
					descriptions[i] = GameMessageFactory.ReadUTF8String(reader);
				}
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_QUERY_BATTLEFIELDS_RES(bfNames, levelLimits, soldiers, atkNames, defNames, descriptions);
				});
			}
		}

	}
	
	public void DoHandle_BATTLEFIELD_APPLY_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A single string, queued for the UI module.
				string teamCodeStamp = GameMessageFactory.ReadUTF8String(reader);
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_BATTLEFIELD_APPLY_RES(teamCodeStamp);
				});
			}
		}
	}
	
	public void DoHandle_MAIN_PAGE_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// News entries, each made of three strings and a 32-bit value.
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				HotNews[] news = new HotNews[len];
				for (int i = 0; i < len; ++i)
				{
					news[i] = new HotNews();
					news[i].img = GameMessageFactory.ReadUTF8String(reader);
					news[i].desc = GameMessageFactory.ReadUTF8String(reader);
					news[i].replay = GameMessageFactory.ReadUTF8String(reader);
					news[i].auditor = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_MAIN_PAGE_RES(news);
				});
			}
		}
	}
	
	public void DoHandle_START_CHOOSE_HERO_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A 64-bit timer, then two bytes for camp and camp position.
				long timmer = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				byte camp = reader.ReadByte();
				byte campPos = reader.ReadByte();
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_START_CHOOSE_HERO_REQ(timmer, camp, campPos);
				});
			}
		}
	}
	
	public void DoHandle_TEAM_HERO_OCQUPY_UPDATE_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				short playerId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				byte position = reader.ReadByte();
				string teamCode = GameMessageFactory.ReadUTF8String(reader);
				sbyte heroType = reader.ReadSByte();

                UnityEngine.Debug.Log("TEAM_HERO_OCQUPY_UPDATE_REQ:msg.seqNum:" + msg.m_seqNum);
				
				// The display name is chosen inside the queued action. If position equals the
				// local summoner's campPos, the summoner's LOLName is shown; otherwise the 16-bit
				// playerId is shown as text. Example: position 2 with campPos 2 shows the local
				// name, while position 3 with playerId 17 shows "17".
				m_eventProcessor.QueueEvent(() => {
					Summoner summoner = DataEnvironment.m_instance.Summoner;
					GlobalManage.m_globaManage.m_uiModule.GetTSelectHeroPanel().ShowAnyPlayerChooseHero(heroType, position, position == summoner.campPos ? summoner.LOLName : playerId.ToString(), -1);
				});
			}
		}
	}
	
	public void DoHandle_EVERYONE_READY_TO_GO_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				long timer = IPAddress.NetworkToHostOrder(reader.ReadInt64());
				
				int len = 0;
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] heroTypes = new short[len];
				for (int i = 0; i < heroTypes.Length; ++i)
				{
					heroTypes[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] skins = new short[len];
				for (int i = 0; i < skins.Length; ++i)
				{
					skins[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				
				m_eventProcessor.QueueEvent(() => {
				});
			}
		}

	}
	
	public void DoHandle_SET_SKILL_LEVELS_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// An unallocated-points byte, then a length-prefixed byte array of skill levels.
				byte unallocatedSkillPoint = reader.ReadByte();
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				byte[] skillLevels = new byte[len];
				for (int i = 0; i < skillLevels.Length; ++i)
				{
					skillLevels[i] = reader.ReadByte();
				}

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_SET_SKILL_LEVELS_REQ(unallocatedSkillPoint, skillLevels);
				});
			}
		}
	}
	
	public void DoHandle_LEVEL_UP_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Two bytes: the new level and the unallocated skill points.
				byte newLevel = reader.ReadByte();
				byte unallocatedSkillPoint = reader.ReadByte();
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_LEVEL_UP_REQ(newLevel, unallocatedSkillPoint);
				});
			}
		}
	}
	
	public void DoHandle_SELF_SKILL_BROADCAST_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				byte casterType = reader.ReadByte();
				int casterId = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short skillId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				// The level is read as one byte and widened to int before it is queued.
				int skillLevel = reader.ReadByte();
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_SELF_SKILL_BROADCAST_REQ(casterType, casterId, skillId, skillLevel);
				});
			}
		}
	}
	
	public void DoHandle_MULTI_GROUND_EFFECT_BROADCAST_REQ(Message msg) {
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] targetX = new short[len];
				for (int i = 0; i < targetX.Length; ++i) {
					targetX[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] targetY = new short[len];
				for (int i = 0; i < targetY.Length; ++i) {
					targetY[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				byte effect = reader.ReadByte();
				
				m_eventProcessor.QueueEvent(() => {
				});
			}
		}
	}
	
	public void DoHandle_OPERATION_FAIL_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Operation and description strings, queued for the UI module's failure handler,
				// which is the same one DoHandle_Inner_Fail uses.
				string operation = GameMessageFactory.ReadUTF8String(reader);
				string description = GameMessageFactory.ReadUTF8String(reader);
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_OPERATION_FAIL_RES(operation, description);
				});
			}
		}
	}

	/// <summary>
	/// Reports a locally produced failure through the same UI path as a server failure reply, with
	/// the text as the operation and an empty description. No message buffer is involved.
	/// </summary>
	public void DoHandle_Inner_Fail(string msg)
	{
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_OPERATION_FAIL_RES(msg, string.Empty);
		});
	}

	/// <summary>
	/// Queues one action that first adds and removes scene objects through
	/// SceneModule.AddAndRemoveLiving, then applies the move traces with the extra true argument.
	/// Keeping both in one action fixes that order.
	/// </summary>
	private void Handle_AROUND_CHANGE_REQ(PlayerRole[] enterPlayers, Monster[] enterMonsters, EffectSummoned[] effectSummoneds, short[] playerId, short[] monsterId, short[] effectID,MoveTrace4Client[] moveLivings){
		m_eventProcessor.QueueEvent(() => {
			SceneModule.AddAndRemoveLiving(enterPlayers, enterMonsters, effectSummoneds, playerId, monsterId, effectID);
			SceneModule.SetMoveTrace (moveLivings, true);
		});
	}
	/// <summary>
	/// Queues only SetMoveTrace, using the overload without the second argument, unlike the
	/// around-change path.
	/// </summary>
	private void Handle_MOVETRACE_NOTIFY_REQ(MoveTrace4Client[] moveTraces){
		m_eventProcessor.QueueEvent(() => {
			SceneModule.SetMoveTrace (moveTraces);
		});
	}


	public void DoHandle_READ_STH_START_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A 32-bit time, a string and a look byte, queued for the UI module.
				int time = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				string readWhat = GameMessageFactory.ReadUTF8String(reader);
				byte lookFeel = reader.ReadByte();

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_READ_STH_START_REQ(time,readWhat,lookFeel);
				});
			}
		}
	}

	/// <summary>
	/// No payload fields are read; the handler just queues the UI stop call.
	/// </summary>
	public void DoHandle_READ_STH_STOP_REQ(Message msg) {
		using (MemoryStream stream = new MemoryStream(msg.m_buffer)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_READ_STH_STOP_REQ();
				});
			}
		}
	}

	/// <summary>
	/// 战场关闭的消息
	/// </summary>
	/// <param name="msg"></param>
	public void DoHandle_BATTLE_FIELD_CLOSE_REQ(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Decodes the battle result: signed victory camp, 32-bit boss id, two
				// length-prefixed 16-bit arrays and the per-player score entries. All of them are
				// queued together for the scene module.
				sbyte victoryCamp = reader.ReadSByte();
				int bossID = IPAddress.NetworkToHostOrder(reader.ReadInt32());

				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] finalIncome = new short[len];
				for (int i = 0; i < finalIncome.Length; i++) {
					finalIncome[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}

				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] finalEXP = new short[len];
				for (int i = 0; i < finalEXP.Length; i++) {
					finalEXP[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}

				len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				BattleFieldPointer[] allPointers = new BattleFieldPointer[len];
				for (int i = 0; i < allPointers.Length; i++) {
					BattleFieldPointer bfp = new BattleFieldPointer();
					bfp.HeroId = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					bfp.HeroLevel = reader.ReadByte();
					bfp.Camp = reader.ReadByte();
					bfp.PlayerName = GameMessageFactory.ReadUTF8String(reader);
					bfp.KillNumber = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					bfp.DeadNumber = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					bfp.AssistNumber = IPAddress.NetworkToHostOrder(reader.ReadInt16());
					bfp.Income = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					
					// len is overwritten by each player's icon and progress counts. The outer loop
					// tests allPointers.Length, so the player count is unaffected. Each entry is
					// filled in a local and stored at index i only after its last field is read.
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					bfp.EquipIcons = new sbyte[len];
					for (int j = 0; j < bfp.EquipIcons.Length; j++) {
						bfp.EquipIcons[j] = reader.ReadSByte();
					}
					len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
					bfp.EquipProgress = new sbyte[len];
					for (int j = 0; j < bfp.EquipProgress.Length; j++) {
						bfp.EquipProgress[j] = reader.ReadSByte();
					}

					allPointers[i] = bfp;
				}
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_sceneModule.Handle_BATTLE_FIELD_CLOSE_REQ(victoryCamp, bossID, finalIncome,finalEXP,allPointers);
				});
			}
		}
		
	}
	
	public void DoHandle_EQUIPMENT_ENVOLVE_RES(Message msg)
	{
		return;
	}

	public void DoHandle_QUERY_ALL_EQUIPMENT_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Each entry is an icon byte, name, 16-bit price and compose price, a parent count
				// byte, length-prefixed raw property bytes, length-prefixed 16-bit values and two
				// description strings.
				int len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				LoLEquipment[] lolequipments = new LoLEquipment[len];
				for (int i = 0; i < lolequipments.Length; ++i)
				{
					lolequipments[i] = new LoLEquipment();
					lolequipments[i].m_icon = reader.ReadByte();
					lolequipments[i].m_name = GameMessageFactory.ReadUTF8String(reader);
					lolequipments[i].m_price = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					lolequipments[i].m_composePrice = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					lolequipments[i].m_parentNum = reader.ReadByte();
					len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
					lolequipments[i].m_properties = new byte[len];
					// The property bytes are copied as one block with reader.Read rather than byte
					// by byte.
					reader.Read(lolequipments[i].m_properties, 0, len);
					len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
					lolequipments[i].m_values = new short[len];
					for (int j = 0; j < len; ++j)
					{
						lolequipments[i].m_values[j] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
					}
					lolequipments[i].m_disc = GameMessageFactory.ReadUTF8String(reader);
					lolequipments[i].m_buffDisc = GameMessageFactory.ReadUTF8String(reader);
				}

				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_QUERY_ALL_EQUIPMENT_RES(lolequipments);
				});			
			}
		}
	}

	/// <summary>
	/// No payload fields are read; only the UI cancel call is queued.
	/// </summary>
	public void DoHandle_BATTLEFIELD_CANCEL_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_BATTLEFIELD_CANCEL_RES();
				});
			}
		}
	}

	public void DoHandle_BATTLEFIELD_DOUBLE_REWARD_RES(Message msg)
	{
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// An order string and a length-prefixed list of 16-bit values.
				string order = GameMessageFactory.ReadUTF8String(reader);
				int len = IPAddress.NetworkToHostOrder(reader.ReadInt32());
				short[] values = new short[len];
				for (int i = 0; i < values.Length; ++i) {
					values[i] = IPAddress.NetworkToHostOrder(reader.ReadInt16());
				}
				
				m_eventProcessor.QueueEvent(() => {
					GlobalManage.m_globaManage.m_uiModule.Handle_BATTLEFIELD_DOUBLE_REWARD_RES(order, values);
				});
			}
		}
	}

	/// <summary>
	/// 处理回放开始
	/// </summary>
	public void DoHandle_REPLAY_LOCATION_REQ(Message msg)
	{
		// Location X and Y are 32-bit here, unlike the 16-bit ones in DoHandle_NEXT_LOCATION_REQ.
		// After them comes a 32-bit id stored as firstShootPID, then the monster and NPC type
		// lists.
		Location nextlocation = new Location();
		int firstShootPID;
		int[] monsterTypes;
		int[] npcShowTypes;
		
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				nextlocation.MapName = GameMessageFactory.ReadUTF8String(reader);
				nextlocation.X = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				nextlocation.Y = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				firstShootPID = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				int len = 0;
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				monsterTypes = new int[len];
				for (int i = 0; i < monsterTypes.Length; ++i)
				{
					monsterTypes[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				npcShowTypes = new int[len];
				for (int i = 0; i < npcShowTypes.Length; ++i)
				{
					npcShowTypes[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
			}
		}
		
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_REPLAY_LOCATION_REQ(nextlocation, firstShootPID, monsterTypes, npcShowTypes);
		});
	}
	
	/// <summary>
	/// 加载进度
	/// </summary>
	public void DoHandle_LOAD_PROGRESS_RES(Message msg)
	{
		bool gogogo;
		int[] pids;
		byte[] progress;
		
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// A flag byte, then two separately length-prefixed arrays of 32-bit ids and
				// progress bytes, passed on exactly as read.
				gogogo = reader.ReadBoolean();
				int len = 0;
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				pids = new int[len];
				for (int i = 0; i < pids.Length; ++i)
				{
					pids[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				}
				len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				progress = new byte[len];
				for (int i = 0; i < progress.Length; ++i)
				{
					progress[i] = reader.ReadByte();
				}
			}
		}
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_sceneModule.Handle_LOAD_PROGRESS_RES(gogogo, pids, progress);
		});
	}

	public void DoHandle_QUICK_START_RES(Message msg)
	{
		// Reuses initCareers, so the payload has the same layout as the user-login reply. The
		// queued action replaces CareerManage.instance.Careers instead of calling the UI.
		Career[] careers = initCareers(msg);
		m_eventProcessor.QueueEvent(() => {
			CareerManage.instance.Careers = careers;
		});
	}

	public void DoHandle_KILL_NOTE_REQ(Message msg)
	{
		int killerID;
		byte killerType;
		int deadID;
		string killerName;
		byte reviveSecs;
		
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Killer id and type, dead id, killer name and a revive-seconds byte from 0 to
				// 255, all passed to the in-game panel's kill note.
				killerID = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				killerType = reader.ReadByte();
				deadID = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
				killerName = GameMessageFactory.ReadUTF8String(reader);
				reviveSecs = reader.ReadByte();
			}
		}

		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.GetTInGamePanel().ShowKillNote(killerID,killerType,deadID,killerName,reviveSecs);
		});
	}
    public void DoHandle_BUY_GOODS_RES(Message msg)
    {
        short[] availableHeros;
        int jadeCoin;
        int goldCoin;
        using (MemoryStream stream = new MemoryStream(msg.m_buffer))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Jade and gold coin totals come first, then the full list of available heroes as
                // 16-bit values.
                jadeCoin = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                goldCoin = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());

                int len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                availableHeros = new short[len];
                for (int i = 0; i < len; ++i)
                {
                    availableHeros[i] = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                }
            }
        }
        m_eventProcessor.QueueEvent(() => {
            bool heroNew = false;
            // The hero list is replaced only when it is non-empty and longer than the stored one,
            // which also marks a new hero. Example: stored 3, received 4 replaces it and sets
            // heroNew, while received 3 or 0 keeps the stored list. The coin totals are
            // overwritten in every case.
            if (availableHeros.Length > 0 && availableHeros.Length > DataEnvironment.m_instance.Summoner.AvailableHeros.Length)
            {
                DataEnvironment.m_instance.Summoner.AvailableHeros = availableHeros;
                heroNew = true ;
            }

            DataEnvironment.m_instance.Summoner.JadeCoin = jadeCoin;
            DataEnvironment.m_instance.Summoner.GoldCoin = goldCoin;
            // The store is re-rendered and the pop-up shown only when the main page's mm_view is 1
            // and a new hero arrived.
            if (GlobalManage.m_globaManage.m_uiModule.GetMainPagePanel().mm_view == 1 && heroNew == true)
            {
				GlobalManage.m_globaManage.m_uiModule.GetMainPagePanel ().RenderHeroStore (false);
				GlobalManage.m_globaManage.m_uiModule.ShowPopInfo ("恭喜获得新英雄！");
            }
        });
    }

    public void DoHandle_SORT_BOARD_RES(Message msg)
    {
        DiepPointer[] pointers;
        short kingid;
        short kingX;
        short kingY;
        using (MemoryStream stream = new MemoryStream(msg.m_buffer))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                int len;
                // Board entries, each a name, a 16-bit sortK and a sortID byte, are followed by
                // the 16-bit king id and position. All of these go to the in-game panel's rank
                // update.
                len = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
                pointers = new DiepPointer[len];
                for (int i = 0; i < len; i++)
                {
                    pointers[i] = new DiepPointer();
                    pointers[i].name = GameMessageFactory.ReadUTF8String(reader);
                    pointers[i].sortK = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    pointers[i].sortID = reader.ReadByte();
                }
                kingid = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                kingX = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
                kingY = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
        }

        m_eventProcessor.QueueEvent(() => { GlobalManage.m_globaManage.m_uiModule.GetTInGamePanel().UpdateRank(pointers,kingid,kingX,kingY); });
    }

	public void DoHandle_CLIENT_NOTICE_RES (Message msg)
	{
		byte rescode = 50;
		string notice = string.Empty;
		string url = string.Empty;
		using (MemoryStream stream = new MemoryStream (msg.m_buffer)) {
			using (BinaryReader reader = new BinaryReader(stream)) {
				// A result byte, a notice text and a URL string, queued for the UI module.
				rescode = reader.ReadByte ();
				notice = GameMessageFactory.ReadUTF8String (reader);
				url = GameMessageFactory.ReadUTF8String (reader);
			}
		}
		
		m_eventProcessor.QueueEvent(() => {
			GlobalManage.m_globaManage.m_uiModule.Handle_CLIENT_NOTICE_RES(rescode, notice, url);
		});
	}

    public void DoHandle_THIRD_PAY_RES(Message msg)
    {
        string orderInfo = string.Empty;
        using (MemoryStream stream = new MemoryStream(msg.m_buffer))
        {
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Reads one order string and hands it to the shop panel's payment method in a
                // queued action.
                orderInfo = GameMessageFactory.ReadUTF8String(reader);
            }
        }

        m_eventProcessor.QueueEvent(() => {
            GlobalManage.m_globaManage.m_uiModule.GetShopPanel().WeChatPay(orderInfo);
        }); 
    }
	public void DoHandle_BOOST_RES(Message msg)
	{
		long boostTime;
        byte boostType;
        int coin;
		using (MemoryStream stream = new MemoryStream(msg.m_buffer))
		{
			using (BinaryReader reader = new BinaryReader(stream))
			{
                // The layout is a type byte, a 64-bit boost time and a 32-bit coin total.
                boostType = reader.ReadByte();
                boostTime = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt64());
                coin = System.Net.IPAddress.NetworkToHostOrder(reader.ReadInt32());
			}
        }

        m_eventProcessor.QueueEvent(() => {
            // A boost time of 0 or less changes nothing: no boost, coins or pop-up. Otherwise the
            // boost is stored, gold is set to the received total, the shop coin display is
            // refreshed and a localized pop-up is shown. The pop-up uses the double-XP text for
            // type 0 and the other text for any other type.
            if (boostTime >0 )
            {
                DataEnvironment.m_instance.Summoner.SetBoostTime(boostType, boostTime);
                DataEnvironment.m_instance.Summoner.GoldCoin = coin;
                GlobalManage.m_globaManage.m_uiModule.GetShopPanel().SetCoin();
                GlobalManage.m_globaManage.m_uiModule.ShowPopInfo(string.Format(I2.Loc.ScriptLocalization.GOTBOOST, (boostType == 0 ? I2.Loc.ScriptLocalization.DOUBLEXP : I2.Loc.ScriptLocalization.LV15BOOST)));
            }
        });
	}
}
