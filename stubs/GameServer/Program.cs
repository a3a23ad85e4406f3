// Stand-in for the game's servers (see README): start-up and the operator's console. What a real server decides
// by itself (a kill, the end of a battle, a chat line, an alert, a dropped connection, ...) happens here when the
// operator types a command, one a line. Every message in and out is logged (hex type and name).
// Usage: GameServer.exe [TCP_PORT [HTTP_PORT [ACCOUNTS_FILE|-]]] (defaults 25365, 8080, accounts.txt next to the exe).
using System;
using System.Linq;

namespace GameServer
{
	public static class Program
	{
		const string HELP =
@"commands (they address the last client that logged in to the game server):
  help                   this list
  status                 accounts, connections, battle
  kill                   the client's tank kills another player (kill note, score)
  killed                 the client's tank is killed (death screen data), revives in 5 s
  leave | join           another player leaves the battle / a new one joins
  end                    the battle closes (end sequence and end panel data)
  levelup [N]            N levels up (default 1), one skill point each
  rank                   the leaderboard (sort board) with its king
  float                  floating numbers: damage on a monster, score and HP on the client's tank
  attack [N]             the client's hero's common attack becomes skill N (default 5, the area skill): a career-skill reply
  chat TEXT              a chat line from another player (general channel)
  system TEXT            a system chat line
  alert TEXT             a system alert
  popup TEXT             an operation-failed popup with TEXT
  confirm TEXT           a confirm window with the options OK / Cancel
  progress MS TEXT       a progress bar of MS milliseconds; progressstop ends it
  task [offer|accept KEY|progress|done|giveup KEY|handin KEY]   task offers, lists and notes (KEY: T1 T2 T3)
  bag | equip            push the bag / the equipment table and list
  freecoin               a free-coin gift (+100 gold)
  time [DELAY]           a time setting (now, DELAY ms or the measured delay); sync sends a time sync
  offline [TEXT]         the server's offline message
  drop                   reset the client's connection (it reconnects every 5 s)
  refuse N               refuse connections for the client's next N tries (N x 5 s + 2.5 s, counted from the
                         next drop when a client is connected); refuse 0 accepts again
  quit                   stop the server";

		public static void Main(string[] args)
		{
			Console.SetOut(new System.IO.StreamWriter(Console.OpenStandardOutput(), new System.Text.UTF8Encoding(false)) { AutoFlush = true });
			if (args.Length > 0) Server.PORT = int.Parse(args[0]);
			if (args.Length > 1) Http.PORT = int.Parse(args[1]);
			// accounts are kept in accounts.txt next to the exe (build output), or in the file given; "-" keeps them in memory
			Data.AccountsFile = args.Length > 2 ? (args[2] == "-" ? null : args[2]) : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "accounts.txt");
			lock (Server.Lock)
			{
				Data.Init();
				Center.Register();
				Game.Register();
				Items.Register();
				Battle.RecordDemo();
			}
			Server.Start();
			try { Http.Start(); }
			catch (Exception e) { Server.Log("HTTP not started: " + e.Message); }
			Console.WriteLine(HELP);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0) continue;
				if (line == "quit" || line == "exit") break;
				lock (Server.Lock)
				{
					try { Command(line); }
					catch (Exception e) { Server.Log("   command failed: " + e.Message); }
					Data.SaveAccounts();
				}
			}
			// stdin closed: keep serving until killed
			if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
		}

		static void Command(string line)
		{
			int sp = line.IndexOf(' ');
			string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
			string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			Session c = Server.Client;
			Battle b = Server.Battle;
			bool playing = b != null && b.Phase == Battle.PHASE_PLAY;
			Server.Log("> " + line);
			switch (cmd)
			{
				case "help": Console.WriteLine(HELP); return;
				case "status": Status(); return;
				case "drop": Server.DropClient(); return;
				case "refuse": Server.Refuse(Int(arg, 1)); return;
			}
			if (c == null) { Server.Log("   no client connected"); return; }
			Account a = Center.Acc(c);
			switch (cmd)
			{
				case "kill":
					if (!playing) break;
					BPlayer victim = b.Players.FirstOrDefault(p => p.Bot && !p.Dead);
					if (victim == null) { Server.Log("   nobody alive to kill"); return; }
					b.Kill(b.Me, victim);
					return;
				case "killed":
					if (!playing) break;
					if (b.Me.Dead) { Server.Log("   already dead"); return; }
					BPlayer killer = b.Players.FirstOrDefault(p => p.Bot && !p.Dead) ?? b.Players.FirstOrDefault(p => p.Bot);
					if (killer == null) { Server.Log("   nobody to kill the client (join one)"); return; }
					b.Kill(killer, b.Me);
					return;
				case "leave":
					if (!playing) break;
					string why = b.OtherPlayerLeaves();
					if (why != null) Server.Log("   " + why);
					return;
				case "join":
					if (!playing) break;
					b.Join();
					return;
				case "end":
					if (b == null) break;
					b.End();
					return;
				case "levelup":
					if (!playing) break;
					b.LevelUp(Int(arg, 1));
					return;
				case "rank":
					if (!playing) break;
					b.Rank();
					return;
				case "float":
					if (!playing) break;
					c.Push(0x26, new W().U8(0).I32(b.Me.Id).I16(50).U8(3).I16(0).I32(b.Me.Id));
					c.Push(0x26, new W().U8(0).I32(b.Me.Id).I16(20).U8(5).I16(0).I32(b.Me.Id));
					return;
				case "attack":
					if (!playing) break;
					c.Push(0x80000014, new W().I32(b.Me.Career).I32(Int(arg, Data.RANGE_AOE)).Str(Data.Careers[b.Me.Career].SkillNames[4]).Str(Data.Careers[b.Me.Career].SkillDescs[4]).I8(-1));
					return;
				case "chat": Items.Chat(c, 0, 2, "Rookie", Text(arg, "Hello everyone!")); return;
				case "system": Items.Chat(c, 1, 0, "System", Text(arg, "Maintenance in 10 minutes.")); return;
				case "alert": c.Push(0x07, new W().Str(Text(arg, "Warning: the Abyss gate opens soon!"))); return;
				case "popup": c.Push(0x80000003, new W().Str("POPUP").Str(Text(arg, "Operation failed."))); return;
				case "confirm": c.Push(0x1F04, new W().I32(s_confirmId++).Str(Text(arg, "Are you sure?")).Strs(new[] { "OK", "Cancel" })); return;
				case "progress":
					{
						int msEnd = arg.IndexOf(' ');
						int ms = Int(msEnd < 0 ? arg : arg.Substring(0, msEnd), 3000);
						c.Push(0x1F0A, new W().I32(ms).Str(msEnd < 0 ? "Reading..." : arg.Substring(msEnd + 1)).U8(0));
						return;
					}
				case "progressstop": c.Push(0x1F0B, new W()); return;
				case "task": Task(c, a, arg); return;
				case "bag": Items.SendBag(c, null, a, 0, false); return;
				case "equip":
					c.Push(0x80000060, Items.Table(a, b != null ? b.Me.Id : 0));
					c.Push(0x8100000B, Items.AllEquipment());
					return;
				case "freecoin": c.Push(0x8000F012, Center.FreeCoin(a, 1, true)); return;
				case "time":
					if (arg.Length > 0) c.NetworkDelay = Int(arg, 0);
					Center.TimeSetting(c);
					return;
				case "sync": Center.TimeSync(c); return;
				case "offline": c.Push(0x80000009, new W().U8(0).Str(Text(arg, "The server took you offline."))); return;
				default: Server.Log("   unknown command (help lists them)"); return;
			}
			Server.Log("   no battle for that");
		}

		static int s_confirmId = 1;

		static void Task(Session c, Account a, string arg)
		{
			if (a == null) { Server.Log("   not logged in"); return; }
			string[] p = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string sub = p.Length > 0 ? p[0] : "offer";
			string key = p.Length > 1 ? p[1] : null;
			string why = null;
			switch (sub)
			{
				case "offer":
					foreach (TaskDef t in Items.TaskDefs)
						if (!a.Acceptable.Contains(t.Key) && a.Tasks.All(e => e.Key != t.Key)) { a.Acceptable.Add(t.Key); c.Push(0x8001, new W().Str(t.Key)); break; }
					c.Push(0x80008000, Items.Acceptable(a));
					c.Push(0x80008008, Items.TaskPak(a));
					return;
				case "accept": why = Items.Operate(c, null, a, 0, key ?? a.Acceptable.FirstOrDefault()); break;
				case "giveup": why = Items.Operate(c, null, a, 2, key ?? a.Tasks.Select(e => e.Key).FirstOrDefault()); break;
				case "handin": why = Items.Operate(c, null, a, 1, key ?? a.Tasks.Select(e => e.Key).FirstOrDefault()); break;
				case "progress":
					if (a.Tasks.Count == 0) { why = "no task accepted"; break; }
					Items.Progress(c, a, Items.TaskDefs.Find(t => t.Key == a.Tasks[0].Key).Goal);
					return;
				case "done":
					foreach (TaskEntity e in a.Tasks)
					{
						TaskDef t = Items.TaskDefs.Find(x => x.Key == e.Key);
						while (e.Status == 0) Items.Progress(c, a, t.Goal);
					}
					return;
				default: why = "task offer|accept KEY|progress|done|giveup KEY|handin KEY"; break;
			}
			if (why != null) Server.Log("   " + why);
		}

		static void Status()
		{
			foreach (Account a in Data.Accounts.Values)
				Console.WriteLine(string.Format("  account {0}/{1} summoner {2} lv{3} gold {4} jade {5} heroes [{6}]", a.Name, a.Pwd,
					a.HasSummoner ? a.SummonerName : "-", a.SummonerLevel, a.Gold, a.Jade, string.Join(",", a.Heroes.Select(h => h.ToString()).ToArray())));
			foreach (Session s in Server.Sessions)
				Console.WriteLine(string.Format("  connection #{0} account {1}{2}", s.Id, s.Account != null ? s.Account.Name : "-", s.OnGame ? " (game)" : ""));
			Battle b = Server.Battle;
			if (b == null) { Console.WriteLine("  no battle"); return; }
			Console.WriteLine(string.Format("  battle {0} phase {1} mode {2}", b.GameId, b.Phase, b.Mode));
			foreach (BPlayer p in b.Players)
				Console.WriteLine(string.Format("    player {0} {1} career {2} lv{3} hp {4}/{5} at ({6:0.0},{7:0.0}) score {8}{9}", p.Id, p.Name, p.Career, p.Level,
					p.HP, p.TotalHP, p.X, p.Y, p.Score, p.Dead ? " dead" : ""));
			Console.WriteLine("    monsters: " + string.Join(" ", b.Monsters.Select(m => m.Id + ":" + m.HP + "/" + m.TotalHP).ToArray()));
		}

		static int Int(string s, int def)
		{
			int v;
			return int.TryParse(s.Split(' ')[0], out v) ? v : def;
		}

		static string Text(string s, string def) { return s.Length > 0 ? s : def; }
	}
}
