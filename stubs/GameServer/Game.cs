// Stand-in for the game's servers (see README): the battle. Sign-up and cancel, the hero pick, the map
// (scene cryAbyssScene), the players and monsters around with positions, HP, score, EXP and level, moves,
// shots and hits, skill points, evolution, kills, deaths, revive, the leaderboard and the end of the battle.
// Everything the battle sends to the client is recorded for the replay server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class BPlayer
	{
		public int Id, Career, Camp, HP, TotalHP = 200, Dir, Level = 1, Exp, Score, Kills, Deaths, Points;
		public string Name;
		public float X, Y, Speed = 5f;
		public bool Dead, Bot;
		public int MoveDir = -1;
		public byte[] Skills = new byte[8];
		public long LastShot, Spawned;
		public int NextExp { get { return 50 + 25 * Level; } }
	}

	public class BMonster
	{
		public int Id, Type, HP, TotalHP, Dir, Level = 1;
		public float X, Y;
		public bool Dead;
	}

	public class Battle
	{
		public const string MAP = "cryAbyssScene";
		public const int MAP_SIZE = 6000; // x100: the map runs from -30 to 30 units
		public const int PHASE_MATCH = 0, PHASE_CHOOSE = 1, PHASE_LOAD = 2, PHASE_PLAY = 3, PHASE_END = 4;
		const float HALF = MAP_SIZE / 200f - 1f;
		const int BULLET_SPEED = 20; // units per second
		const int MONSTERS = 6;
		static int s_nextGame = 1;
		static readonly HashSet<uint> s_replayTypes = new HashSet<uint> { 0x20, 0x29, 0x28, 0x47, 0x48, 0x49, 0x43, 0x45, 0xC1, 0x26, 0x5009 };

		public Session Client;
		public Account Account;
		public int Mode, Phase;
		public string TeamCode, GameId = "";
		public long OpenTime;
		public bool Picked, Doubled;
		public readonly List<BPlayer> Players = new List<BPlayer>();
		public readonly List<BMonster> Monsters = new List<BMonster>();
		public BPlayer Me;
		public short[] Income = new short[0], ExpGain = new short[0];
		int m_nextMonster = 1, m_startExp, m_startLevel;
		long m_fakeNow; // set while the demo battle is simulated
		readonly List<Replays.Record> m_records = new List<Replays.Record>();

		public bool InMap { get { return Phase == PHASE_LOAD || Phase == PHASE_PLAY; } }
		public long Clock() { return m_fakeNow > 0 ? m_fakeNow : Server.Now(); }

		// ---------------------------------------------------------------- output and recording

		void Out(uint type, W body)
		{
			if (Client != null && !Client.Closed) Client.Push(type, body);
			else Record(type, -1, body.ToArray());
		}

		public void Record(uint type, int seq, byte[] body)
		{
			if ((Phase == PHASE_PLAY || type == 0x5009) && s_replayTypes.Contains(type))
				m_records.Add(new Replays.Record { Ts = Clock(), Type = type, Seq = seq, Body = body });
		}

		// ---------------------------------------------------------------- setup

		public Battle(Session client, Account a, int mode)
		{
			Client = client;
			Account = a;
			Mode = mode;
			TeamCode = "T" + Data.Rand.Next(100000, 999999);
			Me = new BPlayer { Id = 1, Name = a.SummonerName ?? a.Name, Camp = 1 };
			Players.Add(Me);
			string[] bots = { "Rookie", "Hunter" };
			for (int i = 0; i < bots.Length; i++)
				Players.Add(new BPlayer { Id = 2 + i, Name = bots[i], Camp = 2, Bot = true, Career = i == 0 ? 1 : 2, Level = 3 + i * 2 });
			foreach (BPlayer p in Players) Spawn(p);
			for (int i = 0; i < MONSTERS; i++) Monsters.Add(NewMonster());
		}

		void Spawn(BPlayer p)
		{
			p.X = (float)(Data.Rand.NextDouble() * 2 - 1) * (HALF - 5);
			p.Y = (float)(Data.Rand.NextDouble() * 2 - 1) * (HALF - 5);
			p.TotalHP = 200 + 20 * p.Level;
			p.HP = p.TotalHP;
			p.Dead = false;
			p.MoveDir = -1;
			p.Spawned = Clock();
		}

		BMonster NewMonster()
		{
			int type = Data.Rand.Next(3);
			int hp = 30 + 30 * type;
			return new BMonster
			{
				Id = m_nextMonster++, Type = type, HP = hp, TotalHP = hp, Dir = Data.Rand.Next(360),
				X = (float)(Data.Rand.NextDouble() * 2 - 1) * HALF, Y = (float)(Data.Rand.NextDouble() * 2 - 1) * HALF
			};
		}

		static int Hundredths(float v) { return (int)Math.Round(v * 100); }

		// ---------------------------------------------------------------- message bodies

		W WritePlayer(W w, BPlayer p)
		{
			return w.I16(p.Id).Str(p.Name).U8(p.Career).Bool(p.Dead).I32(p.HP).I32(p.TotalHP).I16(Hundredths(p.X)).I16(Hundredths(p.Y)).I16(p.Dir)
				.I8(p.Camp).I8(p.Id).I16(0).I16(0).I16(0).I8(0).U8(p.Level).I16(BulletSpeed(p)).I8(0);
		}

		static W WriteMonster(W w, BMonster m)
		{
			return w.I16(m.Id).U8(m.Type).Bool(m.Dead).I32(m.HP).I32(m.TotalHP).I16(Hundredths(m.X)).I16(Hundredths(m.Y)).I16(m.Dir)
				.I8(0).I16(0).I16(0).U8(m.Level).I16(BULLET_SPEED * 100);
		}

		/// <summary>AROUND_CHANGE_REQ 0x20: entering players and monsters, removed ids, then no move traces.</summary>
		W Around(IList<BPlayer> players, IList<BMonster> monsters, IList<int> removedMonsters)
		{
			W w = new W().Count(players.Count);
			foreach (BPlayer p in players) WritePlayer(w, p);
			w.Count(monsters.Count);
			foreach (BMonster m in monsters) WriteMonster(w, m);
			return w.Count(0).I16s(new int[0]).I16s(removedMonsters).I16s(new int[0]).I64(Clock()).Count(0);
		}

		public W AroundAll()
		{
			return Around(Players, Monsters.FindAll(m => !m.Dead), new int[0]);
		}

		/// <summary>AROUND_FIELD_CHANGE_REQ 0x28, one field: u8 objectType, i32 id, u8 field, u8 valueType, i32 len, data.</summary>
		void Field(int objType, int id, int field, int valueType, W data)
		{
			byte[] d = data.ToArray();
			Out(0x28, new W().Count(1).U8(objType).I32(id).U8(field).U8(valueType).I32(d.Length).Bytes(d));
		}

		const int VT_BYTE = 0, VT_SHORT = 1, VT_INT = 2, VT_BOOL = 6;
		// CommonField ids and PlayerField ids
		const int F_DEAD = 0, F_HP = 5, F_TOTAL_HP = 6, F_MOVE_SPEED = 11, F_LEVEL = 12, F_BULLET_SPEED = 15, F_TYPE = 17;
		const int P_EXP = 0, P_NEXT_EXP = 1, P_SCORE = 2, P_ATTACK_FPS = 20, P_KILL_HERO = 24, P_KILLED = 25, P_KILL_MONSTER = 27;

		/// <summary>SELF_CHANGE_REQ 0x21: {u8 field, u8 valueType, i32 len, data}; all INT here.</summary>
		void Self(params int[] fieldValues)
		{
			if (Client == null) return;
			W w = new W().Count(fieldValues.Length / 2);
			for (int i = 0; i < fieldValues.Length; i += 2) w.U8(fieldValues[i]).U8(VT_INT).I32(4).I32(fieldValues[i + 1]);
			Out(0x21, w);
		}

		void Float(int targetType, int targetId, int number, int numberType)
		{
			Out(0x26, new W().U8(targetType).I32(targetId).I16(number).U8(numberType).I16(0).I32(Me.Id));
		}

		W NextLocation()
		{
			CareerRec c = Data.Careers[Me.Career];
			W w = new W().Str(MAP).I16(Hundredths(Me.X)).I16(Hundredths(Me.Y)).I16(MAP_SIZE).I16(MAP_SIZE).I32s(new[] { 0, 1, 2 }).I32s(new int[0])
				.I8(Me.Camp).Str(TeamCode + "$" + Clock())
				.I16(Me.Id).U8(Me.Career).I32(Me.HP).I32(Me.TotalHP).I32(100).I32(100).I32(Me.NextExp).I32(Me.Exp).I16(5).I16(5)
				.U8(0).I16(10).I16(10).I16(5).I16(0).I16(0).I16((int)(Me.Speed * 100)).I32(0).I32(0).I16(0).U8(0).Bool(Me.Dead);
			w.I32(Me.Skills.Length);
			foreach (byte b in Me.Skills) w.U8(b);
			return w.U8(Me.Level).I16(0).I16(100).I16(AttackFpsMs());
		}

		// The skill slots, as Careers.xml names them: 0 bullet speed, 1 bullet damage, 2 reload, 3 movement speed.
		/// <summary>AttackFps (shots a second) x1000, as NEXT_LOCATION and the AttackFps field carry it; reload raises it.</summary>
		int AttackFpsMs() { return 3000 + 500 * Me.Skills[2]; }
		int BulletSpeed(BPlayer p) { return BULLET_SPEED * 100 + 200 * p.Skills[0]; }

		W ReplayLocation()
		{
			return new W().Str(MAP).I32(Hundredths(Me.X)).I32(Hundredths(Me.Y)).I32(Me.Id).I32s(new[] { 0, 1, 2 }).I32s(new int[0]);
		}

		W SortBoard()
		{
			List<BPlayer> order = Players.OrderByDescending(p => p.Score).ToList();
			W w = new W().Count(Math.Min(order.Count, 5));
			for (int i = 0; i < order.Count && i < 5; i++) w.Str(order[i].Name).I16(Math.Min(order[i].Score / 100, 32767)).U8(i);
			BPlayer king = order[0];
			return w.I16(king.Id).I16(Hundredths(king.X)).I16(Hundredths(king.Y));
		}

		public void Rank() { Out(0x800FFFA0, SortBoard()); }

		// ---------------------------------------------------------------- flow

		public void StartChoose()
		{
			if (Phase != PHASE_MATCH) return;
			Phase = PHASE_CHOOSE;
			Out(0x01000002, new W().I64(20000).U8(Me.Camp).U8(0)); // timer in ms, camp, campPos
			Server.After(20000, () => { if (Server.Battle == this && Phase == PHASE_CHOOSE && !Picked) Pick(Account.Heroes[0], 0, null); });
		}

		public void Pick(int hero, int summonSkill, Frame f)
		{
			Me.Career = hero;
			if (f != null) Client.Reply(f, 0x01000003, new W().I16(Me.Id).U8(0).Str(TeamCode).I8(hero));
			if (Picked) return;
			Picked = true;
			Server.After(3000, GoToMap);
		}

		void GoToMap()
		{
			if (Server.Battle != this || Phase != PHASE_CHOOSE) return;
			Phase = PHASE_LOAD;
			Out(0x01000008, new W().I64(Clock()).I16s(Players.Select(p => p.Career).ToList()).I16s(Players.Select(p => 0).ToList()));
			if (Client != null) Center.TimeSetting(Client);
			Out(0xC2, NextLocation());
			LoadProgress(null, 100);
		}

		public void LoadProgress(Frame f, int progress)
		{
			W w = new W().Bool(true).I32s(Players.Select(p => p.Id).ToList()).U8s(Players.Select(p => p.Bot ? 100 : progress).ToList());
			if (f != null) Client.Reply(f, 0x8100000C, w); else Out(0x8100000C, w);
		}

		public void EnterGame(Frame f)
		{
			bool first = Phase == PHASE_LOAD;
			Phase = PHASE_PLAY;
			if (first)
			{
				OpenTime = Clock();
				GameId = "g" + (s_nextGame++);
				m_startExp = Account.SummonerExp;
				m_startLevel = Me.Level;
				foreach (BPlayer p in Players) p.Spawned = OpenTime;
				m_records.Add(new Replays.Record { Ts = OpenTime, Type = 0xC4, Seq = -1, Body = ReplayLocation().ToArray() });
			}
			W npcs = new W().Count(1).I32(1).Str("Quartermaster").Str("npc1").U8(0).Str("Commander, I have a task for you!").U8(3).U8(0).U8(0).U8(0)
				.I32(Hundredths(Me.X + 3)).I32(Hundredths(Me.Y + 3)).Bool(false);
			W body = new W().I64(OpenTime).Str(GameId).Bytes(npcs.ToArray());
			if (f != null) Client.Reply(f, 0x80000023, body);
			Out(0x20, AroundAll());
			Self(P_EXP, Me.Exp, P_NEXT_EXP, Me.NextExp, P_SCORE, Me.Score, P_ATTACK_FPS, AttackFpsMs());
			Rank();
			if (first && m_fakeNow == 0) { Server.After(2000, BotStep); Server.After(200, MeStep); Server.After(30000, SyncStep); }
		}

		void SyncStep()
		{
			if (Server.Battle != this || Phase != PHASE_PLAY) return;
			if (Client != null && !Client.Closed) Center.TimeSync(Client);
			Server.After(30000, SyncStep);
		}

		// ---------------------------------------------------------------- movement

		public void MoveTo(int dir)
		{
			Me.MoveDir = dir;
			Me.Dir = dir;
		}

		public void Stop()
		{
			Me.MoveDir = -1;
			Out(0xC1, new W().U8(0).I16(Me.Id).I64(Clock() + 100).I16(Hundredths(Me.X)).I16(Hundredths(Me.Y)));
		}

		void Step(BPlayer p, float seconds)
		{
			double a = p.MoveDir * Math.PI / 180;
			p.X = Math.Max(-HALF, Math.Min(HALF, p.X + (float)Math.Cos(a) * p.Speed * seconds));
			p.Y = Math.Max(-HALF, Math.Min(HALF, p.Y + (float)Math.Sin(a) * p.Speed * seconds));
		}

		/// <summary>Every 200 ms while the client's tank moves: where it will be 200 ms on (MOVETRACE_NOTIFY 0x29).</summary>
		void MeStep()
		{
			if (Server.Battle != this || Phase != PHASE_PLAY) return;
			if (Me.MoveDir >= 0 && !Me.Dead)
			{
				Step(Me, 0.2f);
				Out(0x29, new W().I64(Clock()).Count(1).U8(0).I16(Me.Id).I16(200).I16(Hundredths(Me.X)).I16(Hundredths(Me.Y)));
			}
			Server.After(200, MeStep);
		}

		/// <summary>Every 2 s the other players pick a direction (or stop) and go there within 2 s.</summary>
		public void BotStep()
		{
			if (m_fakeNow == 0 && (Server.Battle != this || Phase != PHASE_PLAY)) return;
			W moves = new W();
			int n = 0;
			foreach (BPlayer p in Players)
			{
				if (!p.Bot && !(m_fakeNow > 0 && p == Me) || p.Dead) continue;
				if (Data.Rand.Next(10) < 7)
				{
					p.MoveDir = Data.Rand.Next(36) * 10;
					p.Dir = p.MoveDir;
					Step(p, 2f);
					moves.U8(0).I16(p.Id).I16(2000).I16(Hundredths(p.X)).I16(Hundredths(p.Y));
					n++;
				}
			}
			if (n > 0) Out(0x29, new W().I64(Clock()).Count(n).Bytes(moves.ToArray()));
			if (m_fakeNow == 0) Server.After(2000, BotStep);
		}

		// ---------------------------------------------------------------- shots, hits, score

		public void Shoot(BPlayer shooter, int dir, int skillId)
		{
			if (shooter.Dead) return;
			long now = Clock();
			if (!shooter.Bot && shooter == Me && m_fakeNow == 0 && now - shooter.LastShot < 800000 / AttackFpsMs()) return; // faster than the attack rate
			shooter.LastShot = now;
			shooter.Dir = dir;
			if (skillId >= Data.LINE_SKILLS)
			{
				// a range skill: its ground effect 5 units ahead and damage around it
				double ra = dir * Math.PI / 180;
				float gx = shooter.X + (float)Math.Cos(ra) * 5, gy = shooter.Y + (float)Math.Sin(ra) * 5;
				Out(0x49, new W().I32(shooter.Id).I32(Hundredths(gx)).I32(Hundredths(gy)).U8(Data.GROUND_EFFECT));
				foreach (BMonster m in Monsters.ToList()) if (!m.Dead && Dist(m.X, m.Y, gx, gy) < 4) HitMonster(shooter, m, skillId, 40);
				foreach (BPlayer p in Players.ToList()) if (p != shooter && !p.Dead && p.Camp != shooter.Camp && Dist(p.X, p.Y, gx, gy) < 4) HitPlayer(shooter, p, skillId, 40);
				return;
			}
			Out(0x47, new W().U8(0).I16(shooter.Id).I16(Hundredths(shooter.X)).I16(Hundredths(shooter.Y)).I16(dir).I16(skillId));
			BMonster hitM;
			BPlayer hitP;
			float best = FirstTarget(shooter, dir, out hitM, out hitP);
			int damage = 20 + 3 * shooter.Level + 5 * shooter.Skills[1];
			long flight = (long)(best * 100000 / BulletSpeed(shooter));
			if (hitM != null) Later(flight, () => { if (!hitM.Dead) HitMonster(shooter, hitM, skillId, damage); });
			if (hitP != null) Later(flight, () => { if (!hitP.Dead) HitPlayer(shooter, hitP, skillId, damage); });
		}

		/// <summary>The first target along the line of fire (within 15 units, 1.5 units either side) and its distance.</summary>
		float FirstTarget(BPlayer shooter, int dir, out BMonster hitM, out BPlayer hitP)
		{
			double a = dir * Math.PI / 180;
			float cx = (float)Math.Cos(a), cy = (float)Math.Sin(a);
			float best = 15f;
			hitM = null;
			hitP = null;
			foreach (BMonster m in Monsters)
			{
				if (m.Dead) continue;
				float along = (m.X - shooter.X) * cx + (m.Y - shooter.Y) * cy, side = Math.Abs((m.Y - shooter.Y) * cx - (m.X - shooter.X) * cy);
				if (along > 0 && along < best && side < 1.5f) { best = along; hitM = m; }
			}
			foreach (BPlayer p in Players)
			{
				if (p == shooter || p.Dead || p.Camp == shooter.Camp) continue;
				float along = (p.X - shooter.X) * cx + (p.Y - shooter.Y) * cy, side = Math.Abs((p.Y - shooter.Y) * cx - (p.X - shooter.X) * cy);
				if (along > 0 && along < best && side < 1.5f) { best = along; hitP = p; hitM = null; }
			}
			return best;
		}

		void Later(long ms, Action a)
		{
			if (m_fakeNow > 0) a();
			else Server.After(ms, () => { if (Server.Battle == this && Phase == PHASE_PLAY) a(); });
		}

		static float Dist(float x1, float y1, float x2, float y2) { return (float)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2)); }

		void HitMonster(BPlayer shooter, BMonster m, int skillId, int damage)
		{
			m.HP = Math.Max(0, m.HP - damage);
			Out(0x48, new W().U8(1).I32(m.Id).U8(Data.HIT_EFFECT).I32(skillId).I16(-1).I32(shooter.Id));
			Field(1, m.Id, F_HP, VT_INT, new W().I32(m.HP));
			// No floating number on a monster: the client counts every monster as a building (no number anchor).
			if (m.HP > 0) return;
			m.Dead = true;
			Field(1, m.Id, F_DEAD, VT_BOOL, new W().Bool(true));
			int gain = 10 + 10 * m.Type;
			AddScore(shooter, gain, gain);
			if (shooter == Me) { Self(P_KILL_MONSTER, ++m_monsterKills); Items.Progress(Client, Account, "monster"); }
			Later(600, () =>
			{
				Monsters.Remove(m);
				Out(0x20, Around(new BPlayer[0], new BMonster[0], new[] { m.Id }));
			});
			Later(5000, () =>
			{
				BMonster nm = NewMonster();
				Monsters.Add(nm);
				Out(0x20, Around(new BPlayer[0], new[] { nm }, new int[0]));
			});
		}

		int m_monsterKills;

		void HitPlayer(BPlayer shooter, BPlayer p, int skillId, int damage)
		{
			p.HP = Math.Max(0, p.HP - damage);
			Out(0x48, new W().U8(0).I32(p.Id).U8(Data.HIT_EFFECT).I32(skillId).I16(-1).I32(shooter.Id));
			Field(0, p.Id, F_HP, VT_INT, new W().I32(p.HP));
			if (shooter == Me || p == Me) Float(0, p.Id, damage, 0);
			if (p.HP == 0) Kill(shooter, p);
		}

		/// <summary>A kill: KILL_NOTE, the dead flag, scores; the dead one comes back after 5 s (the client's revive can be sooner).</summary>
		public void Kill(BPlayer killer, BPlayer dead)
		{
			dead.Dead = true;
			dead.HP = 0;
			dead.Deaths++;
			dead.MoveDir = -1;
			killer.Kills++;
			if (killer == Me || dead == Me)
				Out(0x0100000D, new W().I32(killer.Id).U8(0).I32(dead.Id).Str(killer.Name).U8(5));
			Field(0, dead.Id, F_DEAD, VT_BOOL, new W().Bool(true));
			if (killer == Me) { Self(P_KILL_HERO, Me.Kills); Items.Progress(Client, Account, "player"); }
			if (dead == Me) Self(P_KILLED, Me.Deaths);
			AddScore(killer, 200 + dead.Score / 4, 100);
			Later(5000, () => Revive(dead));
		}

		/// <summary>Another player leaves the battle (removed from the view) or a new one joins.</summary>
		public string OtherPlayerLeaves()
		{
			BPlayer p = Players.LastOrDefault(x => x.Bot);
			if (p == null) return "nobody to leave";
			Players.Remove(p);
			W w = new W().Count(0).Count(0).Count(0).I16s(new[] { p.Id }).I16s(new int[0]).I16s(new int[0]).I64(Clock()).Count(0);
			Out(0x20, w);
			Rank();
			return null;
		}

		public void Join()
		{
			int id = Players.Max(x => x.Id) + 1;
			BPlayer p = new BPlayer { Id = id, Name = Data.RandomName(), Camp = 2, Bot = true, Career = Data.Rand.Next(3), Level = 1 + Data.Rand.Next(10) };
			Spawn(p);
			// it enters the client's view: 3 units beside its tank, on a side with no one in between
			int dir = Me.X < 0 ? 0 : 180;
			BMonster m;
			BPlayer q;
			if (FirstTarget(Me, dir, out m, out q) <= 3) dir = 180 - dir;
			p.X = dir == 0 ? Me.X + 3 : Me.X - 3;
			p.Y = Me.Y;
			Players.Add(p);
			Out(0x20, Around(new[] { p }, new BMonster[0], new int[0]));
			Rank();
		}

		public void Revive(BPlayer p)
		{
			if (!p.Dead || !Players.Contains(p)) return;
			Spawn(p);
			Out(0x20, Around(new[] { p }, new BMonster[0], new int[0]));
			Field(0, p.Id, F_DEAD, VT_BOOL, new W().Bool(false));
		}

		void AddScore(BPlayer p, int score, int exp)
		{
			p.Score += score;
			if (p == Me)
			{
				Float(0, Me.Id, score, 3);
				AddExp(exp);
				Self(P_SCORE, Me.Score);
			}
			Rank();
		}

		void AddExp(int exp)
		{
			Me.Exp += exp;
			int ups = 0;
			while (Me.Exp >= Me.NextExp && Me.Level < 45) { Me.Exp -= Me.NextExp; Me.Level++; Me.Points++; ups++; }
			if (ups > 0) LevelChanged();
			Self(P_EXP, Me.Exp, P_NEXT_EXP, Me.NextExp);
		}

		/// <summary>The operator's level up: n levels, one skill point each.</summary>
		public void LevelUp(int n)
		{
			for (int i = 0; i < n && Me.Level < 45; i++) { Me.Level++; Me.Points++; }
			Me.Exp = 0;
			LevelChanged();
			Self(P_EXP, Me.Exp, P_NEXT_EXP, Me.NextExp);
		}

		void LevelChanged()
		{
			Me.TotalHP = 200 + 20 * Me.Level;
			Out(0x16, new W().U8(Me.Level).U8(Me.Points));
			Field(0, Me.Id, F_LEVEL, VT_BYTE, new W().U8(Me.Level));
			Field(0, Me.Id, F_TOTAL_HP, VT_INT, new W().I32(Me.TotalHP));
		}

		/// <summary>SET_SKILL_LEVELS_REQ: accepted when the levels add up with the points left to what was earned; else the server's own.</summary>
		public void SetSkillLevels(Frame f, int points, List<int> levels)
		{
			int earned = Me.Level - 1;
			int spentBefore = Me.Skills.Sum(b => b);
			bool ok = levels.Count == Me.Skills.Length && points >= 0 && levels.All(l => l >= 0 && l <= 7)
				&& levels.Sum() + points == spentBefore + Me.Points && levels.Select((l, i) => l >= Me.Skills[i]).All(x => x);
			if (ok)
			{
				byte[] before = (byte[])Me.Skills.Clone();
				for (int i = 0; i < levels.Count; i++) Me.Skills[i] = (byte)levels[i];
				Me.Points = points;
				if (Me.Skills[0] != before[0]) Field(0, Me.Id, F_BULLET_SPEED, VT_SHORT, new W().I16(BulletSpeed(Me)));
				if (Me.Skills[2] != before[2]) Self(P_ATTACK_FPS, AttackFpsMs());
				if (Me.Skills[3] != before[3])
				{
					Me.Speed = 5f + 0.5f * Me.Skills[3];
					Field(0, Me.Id, F_MOVE_SPEED, VT_INT, new W().I32((int)(Me.Speed * 100)));
				}
			}
			else Server.Log("   skill levels refused (earned " + earned + ")");
			W w = new W().U8(Me.Points).I32(Me.Skills.Length);
			foreach (byte b in Me.Skills) w.U8(b);
			Client.Reply(f, 0x15, w);
		}

		/// <summary>EQUIPMENT_ENVOLVE_REQ: evolve into Upgrade[choice] when the level allows; the new tank arrives as the Type field.</summary>
		public string Evolve(int choice)
		{
			CareerRec c = Data.Careers[Me.Career];
			if (choice < 0 || choice >= c.Upgrade.Length) return "Cannot evolve into that.";
			CareerRec to = Data.Careers[c.Upgrade[choice]];
			if (Me.Level < to.UpLevel) return "Level too low.";
			Me.Career = to.Id;
			Field(0, Me.Id, F_TYPE, VT_BYTE, new W().U8(Me.Career));
			return null;
		}

		// ---------------------------------------------------------------- end

		public void End()
		{
			if (Phase != PHASE_PLAY) { Leave(); return; }
			int kills = Me.Kills;
			Income = new short[] { 50, (short)Math.Min(kills * 20, 30000), (short)Math.Min(Me.Score / 100, 30000), (short)(Account.XpLeft > 0 ? 25 : 0) };
			int expGained = Me.Score / 10 + 20;
			ExpGain = new short[] { 20, (short)Math.Min(Me.Score / 10, 30000), (short)(Account.XpLeft > 0 ? expGained : 0) };
			Account.Gold += Income.Sum(v => v);
			Account.SummonerExp += ExpGain.Sum(v => v);
			while (Account.SummonerExp >= Account.SummonerNextExp) { Account.SummonerExp -= Account.SummonerNextExp; Account.SummonerLevel++; }
			W w = new W().I8(0).I32(0).I16s(Income.Select(v => (int)v).ToList()).I16s(ExpGain.Select(v => (int)v).ToList()).Count(Players.Count);
			foreach (BPlayer p in Players.OrderByDescending(p => p.Score))
			{
				int income = p == Me ? Income.Sum(v => v) : 50 + p.Score / 100;
				w.I16(p.Career).U8(p.Level).U8(p.Camp).Str(p.Name).I16(p.Kills).I16(p.Deaths).I16(0).I32(income).Count(0).Count(0);
			}
			Phase = PHASE_END;
			Out(0x5009, w);
			Replays.Save(m_records, OpenTime + "_" + GameId, "Replay: " + Me.Name + " scored " + Me.Score);
		}

		/// <summary>The client leaves (offline, or a new sign-up): the battle is dropped without an end message.</summary>
		public void Leave()
		{
			if (Phase == PHASE_PLAY && m_records.Count > 1) Replays.Save(m_records, OpenTime + "_" + GameId, "Replay: " + Me.Name + " (left early)");
			Phase = PHASE_END;
			if (Server.Battle == this) Server.Battle = null;
		}

		public short[] DoubleReward()
		{
			Doubled = true;
			Account.Gold += Income.Sum(v => v);
			return Income.Select(v => (short)Math.Min(v * 2, 32767)).ToArray();
		}

		/// <summary>The demo recording the news offers before any battle: a simulated 40 s battle of three tanks.</summary>
		public static void RecordDemo()
		{
			Account a = new Account { Name = "demo", SummonerName = "DemoPlayer" };
			Battle b = new Battle(null, a, 10);
			b.Me.Career = 3;
			// the three tanks start in three quarters of the map, so that a replay's camera cut shows each apart
			for (int i = 0; i < 3; i++) { b.Players[i].X = i == 0 ? HALF - 5 : 5 - HALF; b.Players[i].Y = i == 1 ? HALF - 5 : 5 - HALF; }
			b.m_fakeNow = Server.Now() - 3600 * 1000L;
			b.Phase = PHASE_LOAD;
			b.EnterGame(null);
			long end = b.m_fakeNow + 40000;
			int tick = 0;
			while (b.m_fakeNow < end)
			{
				if (tick % 20 == 0) { b.BotStep(); }
				if (tick % 10 == 5)
				{
					BMonster target = b.Monsters.Where(m => !m.Dead).OrderBy(m => Dist(m.X, m.Y, b.Me.X, b.Me.Y)).FirstOrDefault();
					if (target != null)
					{
						int dir = (int)(Math.Atan2(target.Y - b.Me.Y, target.X - b.Me.X) * 180 / Math.PI);
						b.Shoot(b.Me, (dir + 360) % 360, b.Me.Career);
					}
				}
				b.m_fakeNow += 100;
				tick++;
			}
			b.Phase = PHASE_PLAY;
			b.Client = null;
			W w = new W().I8(0).I32(0).I16s(new[] { 50 }).I16s(new[] { 20 }).Count(0);
			b.Phase = PHASE_END;
			b.Record(0x5009, -1, w.ToArray());
			Replays.Save(b.m_records, b.OpenTime + "_demo", "Highlight: DemoPlayer's Machine Gun");
		}
	}

	public static class Game
	{
		static readonly HashSet<string> s_teamCodes = new HashSet<string>();

		public static void Register()
		{
			Server.On(0x00005008, Apply);
			Server.On(0x0000500A, Cancel);
			Server.On(0x01000004, SelectHero);
			Server.On(0x01000005, (s, f) => { }); // SELECT_RUNE_PAGE_REQ, SELECT_TALENT_REQ, SELECT_SKIN_REQ: nothing to show
			Server.On(0x01000006, (s, f) => { });
			Server.On(0x01000007, (s, f) => { });
			Server.On(0x00000F05, (s, f) => { }); // ENTER_WORLD_REQ: no reply
			Server.On(0x0100000C, (s, f) => { Battle b = My(s); int p = new R(f.Body).U8(); if (b != null) b.LoadProgress(f, p); else s.Reply(f, 0x8100000C, new W().Bool(true).Count(0).Count(0)); });
			Server.On(0x00000023, EnterGame);
			Server.On(0x00000022, (s, f) => { Battle b = Playing(s); if (b != null) b.MoveTo(new R(f.Body).I16()); });
			Server.On(0x00000027, (s, f) => { Battle b = Playing(s); if (b != null) b.Me.Dir = new R(f.Body).I16(); });
			Server.On(0x00000024, (s, f) => { Battle b = Playing(s); if (b != null) b.Stop(); });
			Server.On(0x00000046, GroundSkill);
			Server.On(0x00000042, TargetSkill);
			Server.On(0x00000044, SelfSkill);
			Server.On(0x00000015, SkillLevels);
			Server.On(0x0100000A, Evolve);
			Server.On(0x00005005, (s, f) => { Battle b = Playing(s); if (b != null) b.Revive(b.Me); });
			Server.On(0x0000500B, DoubleReward);
			Server.On(0x01000009, (s, f) => { Battle b = Playing(s); if (b != null) { b.Me.X = 0; b.Me.Y = 0; b.Stop(); } });
			Server.On(0x00005006, QueryBattlefields);
		}

		static Battle My(Session s)
		{
			Battle b = Server.Battle;
			return b != null && (b.Client == s || b.Account == Center.Acc(s)) ? b : null;
		}

		static Battle Playing(Session s)
		{
			Battle b = My(s);
			return b != null && b.Phase == Battle.PHASE_PLAY ? b : null;
		}

		static void Apply(Session s, Frame f)
		{
			R r = new R(f.Body);
			int mode = r.I16(), map = r.I16();
			string team = r.Str();
			Account a = Center.Acc(s);
			Battle old = Server.Battle;
			string why = null;
			if (a == null || !a.HasSummoner) why = "Log in first.";
			else if (mode != 0 && mode != 1 && mode != 10) why = "Unknown game mode.";
			else if (old != null && old.Phase < Battle.PHASE_END && old.Client != null && !old.Client.Closed) why = old.Phase == Battle.PHASE_MATCH ? "Already signed up." : "Already in a battle.";
			else if (team.Length > 0 && !s_teamCodes.Contains(team.Split('$')[0])) why = "Invalid team code.";
			if (why != null) { Center.Fail(s, f, "BATTLEFIELD_APPLY", why); return; }
			if (old != null) old.Leave();
			Battle b = new Battle(s, a, mode);
			if (team.Length > 0) b.TeamCode = team.Split('$')[0];
			s_teamCodes.Add(b.TeamCode);
			Server.Battle = b;
			s.Reply(f, 0x80005008, new W().Str(b.TeamCode + "$" + Server.Now()));
			Server.After(2000, () => { if (Server.Battle == b) b.StartChoose(); });
		}

		static void Cancel(Session s, Frame f)
		{
			Battle b = My(s);
			if (b != null && b.Phase <= Battle.PHASE_CHOOSE) { b.Leave(); Server.Log("   sign-up cancelled"); }
			s.Reply(f, 0x8000500A, new W());
		}

		static void SelectHero(Session s, Frame f)
		{
			R r = new R(f.Body);
			int hero = r.I16();
			r.Bool();
			int skill = r.I8();
			Battle b = My(s);
			if (b == null || b.Phase < Battle.PHASE_CHOOSE || b.Phase > Battle.PHASE_LOAD) { Center.Fail(s, f, "SELECT_HERO", "No hero pick now."); return; }
			if (hero < 0 || hero >= Data.Careers.Count || !b.Account.Heroes.Contains(hero) && Data.Careers[hero].Status != 0)
			{
				Center.Fail(s, f, "SELECT_HERO", "You do not own that hero.");
				return;
			}
			b.Client = s;
			if (b.Phase == Battle.PHASE_CHOOSE) b.Pick(hero, skill, f);
			else s.Reply(f, 0x01000003, new W().I16(b.Me.Id).U8(0).Str(b.TeamCode).I8(b.Me.Career)); // too late to change: the pick stands
		}

		static void EnterGame(Session s, Frame f)
		{
			Battle b = My(s);
			if (b == null || !b.InMap)
			{
				s.Reply(f, 0x80000023, new W().I64(Server.Now()).Str("").Count(0));
				return;
			}
			b.Client = s;
			b.EnterGame(f);
			Center.TimeSync(s);
		}

		static void GroundSkill(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.I16(); r.I16(); // target X and Y: the client sends 0 for both
			int dir = r.I16();
			r.U8();
			int skill = r.I16();
			Battle b = Playing(s);
			if (b == null || skill < 0 || skill >= Data.SKILL_COUNT) return;
			b.Shoot(b.Me, dir, skill);
		}

		static void TargetSkill(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.U8();
			int targetType = r.U8(), targetId = r.I32();
			r.I8();
			int skill = r.I16();
			Battle b = Playing(s);
			if (b == null) return;
			s.Push(0x43, new W().U8(0).I32(b.Me.Id).U8(targetType).I32(targetId).I16(skill).U8(1));
			BPlayer p = b.Players.Find(x => x.Id == targetId);
			BMonster m = b.Monsters.Find(x => x.Id == targetId);
			float tx = targetType == 0 && p != null ? p.X : m != null ? m.X : b.Me.X, ty = targetType == 0 && p != null ? p.Y : m != null ? m.Y : b.Me.Y;
			b.Shoot(b.Me, (int)(Math.Atan2(ty - b.Me.Y, tx - b.Me.X) * 180 / Math.PI + 360) % 360, skill);
		}

		static void SelfSkill(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.U8();
			int skill = r.I16();
			Battle b = Playing(s);
			if (b == null) return;
			s.Push(0x45, new W().U8(0).I32(b.Me.Id).I16(skill).U8(1));
		}

		static void SkillLevels(Session s, Frame f)
		{
			R r = new R(f.Body);
			int points = r.U8(), n = r.I32();
			List<int> levels = new List<int>();
			for (int i = 0; i < n; i++) levels.Add(r.U8());
			Battle b = Playing(s);
			if (b == null) { Center.Fail(s, f, "SET_SKILL_LEVELS", "Not in a battle."); return; }
			b.SetSkillLevels(f, points, levels);
		}

		static void Evolve(Session s, Frame f)
		{
			int choice = new R(f.Body).U8();
			Battle b = Playing(s);
			string why = b == null ? "Not in a battle." : b.Evolve(choice);
			if (why != null) { Center.Fail(s, f, "EQUIPMENT_ENVOLVE", why); return; }
			s.Reply(f, 0x8100000A, new W());
		}

		static void DoubleReward(Session s, Frame f)
		{
			string order = new R(f.Body).Str();
			Battle b = Server.Battle;
			if (b == null || b.Phase != Battle.PHASE_END || b.Account != Center.Acc(s) || b.Income.Length == 0) { Center.Fail(s, f, "REWARD_DOUBLE", "No reward to double."); return; }
			if (b.Doubled) { Center.Fail(s, f, "REWARD_DOUBLE", "The reward is already doubled."); return; }
			short[] values = b.DoubleReward();
			s.Reply(f, 0x8000500B, new W().Str(order).I16s(values.Select(v => (int)v).ToList()));
		}

		static void QueryBattlefields(Session s, Frame f)
		{
			s.Reply(f, 0x80005006, new W().Strs(new[] { Battle.MAP }).I16s(new[] { 1 }).I16s(new[] { 3 })
				.Strs(new[] { "Red" }).Strs(new[] { "Blue" }).Strs(new[] { "Crying Abyss: free for all" }));
		}
	}
}
