// Stand-in for the game's servers (see README): the client's wire format, both ways.
// A frame is: magic byte m (clear), then len, type, seq (big-endian i32) and the body, all XORed with m;
// len counts len+type+seq+body (12 + body), not the magic byte. Strings are a u16 byte count + UTF-8.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
	/// <summary>One decoded frame.</summary>
	public class Frame
	{
		public uint Type;
		public int Seq;
		public byte[] Body;
	}

	public static class Wire
	{
		static readonly Random s_random = new Random();

		/// <summary>Encodes a frame the way GameMessageFactory.ParsingByte reads it (random magic, like the client).</summary>
		public static byte[] Encode(uint type, int seq, byte[] body)
		{
			int len = 12 + body.Length;
			byte[] b = new byte[1 + len];
			byte m;
			lock (s_random) m = (byte)s_random.Next(0, 256);
			b[0] = m;
			PutBE32(b, 1, len);
			PutBE32(b, 5, (int)type);
			PutBE32(b, 9, seq);
			Array.Copy(body, 0, b, 13, body.Length);
			for (int i = 1; i < b.Length; i++) b[i] ^= m;
			return b;
		}

		/// <summary>Reads one client frame from the stream; null at end of stream.</summary>
		public static Frame Read(Stream s)
		{
			byte[] head = ReadExactly(s, 5);
			if (head == null) return null;
			byte m = head[0];
			for (int i = 1; i < 5; i++) head[i] ^= m;
			int len = GetBE32(head, 1);
			if (len < 12 || len > 1 << 20) throw new IOException("bad frame length " + len);
			byte[] rest = ReadExactly(s, len - 4);
			if (rest == null) return null;
			for (int i = 0; i < rest.Length; i++) rest[i] ^= m;
			Frame f = new Frame();
			f.Type = (uint)GetBE32(rest, 0);
			f.Seq = GetBE32(rest, 4);
			f.Body = new byte[rest.Length - 8];
			Array.Copy(rest, 8, f.Body, 0, f.Body.Length);
			return f;
		}

		static byte[] ReadExactly(Stream s, int n)
		{
			byte[] b = new byte[n];
			int off = 0;
			while (off < n)
			{
				int r = s.Read(b, off, n - off);
				if (r <= 0) return null;
				off += r;
			}
			return b;
		}

		public static void PutBE32(byte[] b, int off, int v)
		{
			b[off] = (byte)(v >> 24); b[off + 1] = (byte)(v >> 16); b[off + 2] = (byte)(v >> 8); b[off + 3] = (byte)v;
		}

		public static int GetBE32(byte[] b, int off)
		{
			return (b[off] << 24) | (b[off + 1] << 16) | (b[off + 2] << 8) | b[off + 3];
		}

		/// <summary>A replay record as SceneModule.PutReplayData reads it: i64 ts, i32 len(=12+body), i32 type, i32 seq, body.</summary>
		public static void WriteRecord(Stream s, long ts, uint type, int seq, byte[] body)
		{
			W w = new W();
			w.I64(ts).I32(12 + body.Length).U32(type).I32(seq).Bytes(body);
			byte[] b = w.ToArray();
			s.Write(b, 0, b.Length);
		}
	}

	/// <summary>Big-endian body writer (the client's IPAddress.NetworkToHostOrder reads).</summary>
	public class W
	{
		readonly MemoryStream m_ms = new MemoryStream();

		public W U8(int v) { m_ms.WriteByte((byte)v); return this; }
		public W I8(int v) { m_ms.WriteByte((byte)(sbyte)v); return this; }
		public W Bool(bool v) { m_ms.WriteByte(v ? (byte)1 : (byte)0); return this; }
		public W I16(int v) { m_ms.WriteByte((byte)(v >> 8)); m_ms.WriteByte((byte)v); return this; }
		public W I32(int v) { for (int i = 3; i >= 0; i--) m_ms.WriteByte((byte)(v >> (8 * i))); return this; }
		public W U32(uint v) { return I32((int)v); }
		public W I64(long v) { for (int i = 7; i >= 0; i--) m_ms.WriteByte((byte)(v >> (8 * i))); return this; }
		public W Str(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s ?? "");
			if (b.Length > 32767) throw new ArgumentException("string too long");
			I16(b.Length);
			m_ms.Write(b, 0, b.Length);
			return this;
		}
		public W Bytes(byte[] b) { m_ms.Write(b, 0, b.Length); return this; }
		public W Count(int n) { return I32(n); }
		public W I16s(IList<int> a) { I32(a.Count); foreach (int v in a) I16(v); return this; }
		public W I32s(IList<int> a) { I32(a.Count); foreach (int v in a) I32(v); return this; }
		public W U8s(IList<int> a) { I32(a.Count); foreach (int v in a) U8(v); return this; }
		public W Strs(IList<string> a) { I32(a.Count); foreach (string v in a) Str(v); return this; }
		public byte[] ToArray() { return m_ms.ToArray(); }
	}

	/// <summary>Big-endian body reader for the client's Construct_* bodies.</summary>
	public class R
	{
		readonly byte[] m_b;
		int m_pos;

		public R(byte[] b) { m_b = b; }
		public int Left { get { return m_b.Length - m_pos; } }
		byte Next()
		{
			if (m_pos >= m_b.Length) throw new EndOfStreamException("short body");
			return m_b[m_pos++];
		}
		public int U8() { return Next(); }
		public int I8() { return (sbyte)Next(); }
		public bool Bool() { return Next() != 0; }
		public int I16() { int hi = Next(); return (short)((hi << 8) | Next()); }
		public int I32() { int v = 0; for (int i = 0; i < 4; i++) v = (v << 8) | Next(); return v; }
		public long I64() { long v = 0; for (int i = 0; i < 8; i++) v = (v << 8) | Next(); return v; }
		public string Str()
		{
			int n = (ushort)I16();
			if (n > Left) throw new EndOfStreamException("short string");
			string s = Encoding.UTF8.GetString(m_b, m_pos, n);
			m_pos += n;
			return s;
		}
	}

	/// <summary>Hex type -> name, for the log lines.</summary>
	public static class Names
	{
		static readonly Dictionary<uint, string> s_names = new Dictionary<uint, string>
		{
			{0x000FF002, "CLIENT_LOGIN_REQ"}, {0x800FF002, "CLIENT_LOGIN_RES"}, {0x0000F012, "FREE_COIN_REQ"}, {0x8000F012, "FREE_COIN_RES"},
			{0x000FF00E, "CLIENT_BUY_BOOST_REQ"}, {0x800FF00E, "BOOST_RES"}, {0x00000009, "OFF_LINE_REQ"}, {0x80000009, "OFF_LINE_RES"},
			{0x000FF001, "CLIENT_REGISTER_REQ"}, {0x800FF001, "CLIENT_REGISTER_RES"}, {0x000FF009, "CLIENT_NOTICE_REQ"}, {0x000FF00A, "CLIENT_NOTICE_RES"},
			{0x00000000, "TIME_SYNC_REQ"}, {0x80000000, "TIME_SYNC_RES"}, {0x00000001, "TIME_SETTING_REQ"},
			{0x000FF00D, "SERVER_LIST_INVITE_REQ"}, {0x800FF00D, "SERVER_LIST_RES"}, {0x0000F003, "PLAYER_RECONNECT_REQ"},
			{0x0000F004, "USER_LOGIN_REQ"}, {0x8000F004, "USER_LOGIN_RES"}, {0x00000011, "GET_PLAYERS_REQ"}, {0x80000011, "GET_PLAYERS_RES"},
			{0x00000010, "CREATE_PLAYER_REQ"}, {0x80000010, "CREATE_PLAYER_RES"}, {0x00000012, "SELECT_PLAYER_REQ"}, {0x80000012, "SELECT_PLAYER_RES"},
			{0x0000FF00, "SYSTEM_SETTING_REQ"}, {0x0000FF01, "SYSTEM_FLOW_REQ"}, {0x00000F05, "ENTER_WORLD_REQ"},
			{0x00000023, "ENTER_GAME_REQ"}, {0x80000023, "ENTER_GAME_RES"}, {0x00000022, "MOVETRACE_REQ"}, {0x0000FF05, "QUERY_RANDNAME_REQ"},
			{0x8000FF05, "QUERY_RANDNAME_RES"}, {0x00005006, "QUERY_BATTLEFIELDS_REQ"}, {0x80005006, "QUERY_BATTLEFIELDS_RES"},
			{0x00000014, "CAREER_SKILL_REQ"}, {0x80000014, "CAREER_SKILL_RES"}, {0x0000AA00, "QUERY_TOPOLOGICALDIAGRAM_REQ"},
			{0x8000AA00, "QUERY_TOPOLOGICALDIAGRAM_RES"}, {0x00000033, "QUERY_KNAPSACK_REQ"}, {0x80000033, "QUERY_KNAPSACK_RES"},
			{0x00000037, "USE_ITEM_REQ"}, {0x00000042, "TARGET_SKILL_REQ"}, {0x00000046, "GROUND_SKILL_REQ"}, {0x00000060, "QUERY_EQUIPMENT_TABLE_REQ"},
			{0x80000060, "QUERY_EQUIPMENT_TABLE_RES"}, {0x00000062, "UPLOAD_EQUIPMENT_REQ"}, {0x0000EC06, "SOCIAL_MAKE_FRIEND_REQ"},
			{0x000000C3, "TOUCH_TRANSPORT_REQ"}, {0x00001E06, "TEAM_QUERY_REQ"}, {0x00000F00, "MESSAGE_SEND_REQ"}, {0x00000F01, "MESSAGE_PUSH_REQ"},
			{0x00000024, "STOP_MOVETRACE_REQ"}, {0x00000030, "QUERY_ARTICLE_REQ"}, {0x80000030, "QUERY_ARTICLE_RES"}, {0x80000031, "QUERY_EQUIPMENT_RES"},
			{0x80000032, "QUERY_USEABLEITEM_RES"}, {0x00000040, "QUERY_ACTIVE_SKILL_REQ"}, {0x80000040, "QUERY_ACTIVE_SKILL_RES"},
			{0x00000041, "ACTIVE_SKILL_DATA_REQ"}, {0x00000021, "SELF_CHANGE_REQ"}, {0x00000036, "DISCARD_ITEM_REQ"},
			{0x00008000, "GET_ACCEPTABLE_TASK_REQ"}, {0x80008000, "GET_ACCEPTABLE_TASK_RES"}, {0x00008001, "ADD_ACCEPTABLE_TASK_REQ"},
			{0x00008002, "REMOVE_ACCEPTABLE_TASK_REQ"}, {0x00008003, "TASK_INFO_REQ"}, {0x80008003, "TASK_INFO_RES"}, {0x00008004, "TASK_OPERATOR_REQ"},
			{0x00008005, "TASK_ENTITY_NOTIFY_REQ"}, {0x00008006, "ADD_TASK_ENTITY_REQ"}, {0x00008007, "REMOVE_TASK_ENTITY_REQ"},
			{0x00008008, "QUERY_TASK_PAK_REQ"}, {0x80008008, "QUERY_TASK_PAK_RES"}, {0x00008009, "ACHIEVE_TASK_ENTITY_REQ"},
			{0x00001F02, "CLICK_NPC_REQ"}, {0x01000000, "TRIGGER_ACTIVE_NOTIFY_REQ"}, {0x00005008, "BATTLEFIELD_APPLY_REQ"},
			{0x80005008, "BATTLEFIELD_APPLY_RES"}, {0x0000500A, "BATTLEFIELD_CANCEL_REQ"}, {0x8000500A, "BATTLEFIELD_CANCEL_RES"},
			{0x00005005, "REVIVE_REQ"}, {0x0000500B, "BATTLEFIELD_REWARD_DOUBLE_REQ"}, {0x8000500B, "BATTLEFIELD_DOUBLE_REWARD_RES"},
			{0x01000001, "MAIN_PAGE_REQ"}, {0x81000001, "MAIN_PAGE_RES"}, {0x01000002, "START_CHOOSE_HERO_REQ"},
			{0x01000003, "TEAM_HERO_OCQUPY_UPDATE_REQ"}, {0x01000004, "SELECT_HERO_REQ"}, {0x01000005, "SELECT_RUNE_PAGE_REQ"},
			{0x01000006, "SELECT_TALENT_REQ"}, {0x01000007, "SELECT_SKIN_REQ"}, {0x01000008, "EVERYONE_READY_TO_GO_REQ"},
			{0x00000015, "SET_SKILL_LEVELS_REQ"}, {0x00000016, "LEVEL_UP_REQ"}, {0x0000000A, "TEST"}, {0x8000000A, "QUICK_START_RES"},
			{0x0000F00A, "CLIENT_QUERY_THIRD_PAY_REQ"}, {0x8000F00A, "THIRD_PAY_RES"}, {0x0000EA03, "BUY_GOODS_REQ"}, {0x8000EA03, "BUY_GOODS_RES"},
			{0x0100000C, "LOAD_PROGRESS_REQ"}, {0x8100000C, "LOAD_PROGRESS_RES"}, {0x00000044, "SELF_SKILL_REQ"}, {0x0100000A, "EQUIPMENT_ENVOLVE_REQ"},
			{0x8100000A, "EQUIPMENT_ENVOLVE_RES"}, {0x0100000B, "QUERY_ALL_EQUIPMENT_REQ"}, {0x8100000B, "QUERY_ALL_EQUIPMENT_RES"},
			{0x00000027, "DIRECTION_REQ"}, {0x01000009, "TP_REQ"}, {0x00000020, "AROUND_CHANGE_REQ"}, {0x00000028, "AROUND_FIELD_CHANGE_REQ"},
			{0x00000043, "TARGET_SKILL_BROADCAST_REQ"}, {0x00000047, "GROUND_SKILL_BROADCAST_REQ"}, {0x00000048, "TARGET_EFFECT_BROADCAST_REQ"},
			{0x00000045, "SELF_SKILL_BROADCAST_REQ"}, {0x00000049, "GROUND_EFFECT_BROADCAST_REQ"}, {0x0000004B, "MULTI_GROUND_EFFECT_BROADCAST_REQ"},
			{0x00000061, "EQUIPMENT_TABLE_NOTIFY_REQ"}, {0x000000C1, "SET_POSITION_REQ"}, {0x000000C2, "NEXT_LOCATION_REQ"},
			{0x000000C4, "REPLAY_LOCATION_REQ"}, {0x00001F04, "CONFIRM_WINDOW_REQ"}, {0x00000029, "MOVETRACE_NOTIFY_REQ"},
			{0x00000026, "FLOAT_NUMBER_NOTIFY_REQ"}, {0x00000034, "KNAPSACK_CELL_NOTIFY_REQ"}, {0x00000005, "SYSTEM_VIN_REQ"},
			{0x00000007, "SYSTEM_ALERT_REQ"}, {0x80000003, "OPERATION_FAIL_RES"}, {0x00001F0A, "READ_STH_START_REQ"}, {0x00001F0B, "READ_STH_STOP_REQ"},
			{0x00005009, "BATTLE_FIELD_CLOSE_REQ"}, {0x0100000D, "KILL_NOTE_REQ"}, {0x800FFFA0, "SORT_BOARD_RES"}, {0x00004000, "BATTLE_FIELD_OPEN_REQ"},
		};

		public static string Of(uint type)
		{
			string n;
			return s_names.TryGetValue(type, out n) ? n : "?";
		}
	}
}
