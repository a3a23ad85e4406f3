// Stand-in for the game's servers (see README): articles, the bag, the equipment table, tasks, NPC clicks and chat.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class TaskDef
	{
		public string Key, Name, Sort, Desc, Goal;
		public int Type, GoalAmount, RewardMoney, RewardExp;
	}

	public static class Items
	{
		public const int BAG_CELLS = 8, TABLE_CELLS = 6;
		public static readonly List<TaskDef> TaskDefs = new List<TaskDef>
		{
			new TaskDef { Key = "T1", Name = "Clear the Abyss", Sort = "Main", Desc = "Destroy 5 monsters.", Goal = "monster", Type = 0, GoalAmount = 5, RewardMoney = 200, RewardExp = 50 },
			new TaskDef { Key = "T2", Name = "Daily Patrol", Sort = "Daily", Desc = "Destroy 2 monsters.", Goal = "monster", Type = 1, GoalAmount = 2, RewardMoney = 50, RewardExp = 20 },
			new TaskDef { Key = "T3", Name = "Tank Master", Sort = "Challenge", Desc = "Destroy 1 player.", Goal = "player", Type = 0, GoalAmount = 1, RewardMoney = 500, RewardExp = 100 },
		};

		public static void Register()
		{
			Server.On(0x00000030, QueryArticle);
			Server.On(0x00000033, (s, f) => { R r = new R(f.Body); int type = r.U8(); bool sort = r.Bool(); SendBag(s, f, Center.Acc(s), type, sort); });
			Server.On(0x00000037, UseItem);
			Server.On(0x00000036, DiscardItem);
			Server.On(0x00000060, (s, f) => { int id = new R(f.Body).I32(); s.Reply(f, 0x80000060, Table(Center.Acc(s), id)); });
			Server.On(0x00000062, UploadEquipment);
			Server.On(0x0100000B, (s, f) => s.Reply(f, 0x8100000B, AllEquipment()));
			Server.On(0x00008000, (s, f) => s.Reply(f, 0x80008000, Acceptable(Center.Acc(s))));
			Server.On(0x00008003, TaskInfo);
			Server.On(0x00008004, TaskOperator);
			Server.On(0x00008008, (s, f) => s.Reply(f, 0x80008008, TaskPak(Center.Acc(s))));
			Server.On(0x00001F02, ClickNpc);
			Server.On(0x00000F00, MessageSend);
			Server.On(0x0000EC06, (s, f) => { R r = new R(f.Body); r.I32(); Chat(s, 1, 0, "System", "Friend request sent to " + r.Str()); });
		}

		static Account AccountOrFail(Session s, Frame f)
		{
			Account a = Center.Acc(s);
			if (a == null) Center.Fail(s, f, "ITEM", "Log in first.");
			return a;
		}

		static Item Cell(Account a, int i)
		{
			while (a.Bag.Count < BAG_CELLS) a.Bag.Add(Item.Empty());
			return i >= 0 && i < a.Bag.Count ? a.Bag[i] : null;
		}

		// ---------------------------------------------------------------- articles

		static void QueryArticle(Session s, Frame f)
		{
			int id = new R(f.Body).I32();
			ArticleRec a;
			if (!Data.Articles.TryGetValue(id, out a)) { Center.Fail(s, f, "QUERY_ARTICLE", "No such article: " + id); return; }
			SendArticle(s, f, a);
		}

		/// <summary>QUERY_ARTICLE_RES, or QUERY_EQUIPMENT_RES with its property line, or the third kind's message; the reply to f, or a push when f is null.</summary>
		static void SendArticle(Session s, Frame f, ArticleRec a)
		{
			uint type = 0x80000030;
			W w = new W().I32(a.Id).U8(a.Otype).I16(a.Icon).U8(a.Color).Str(a.Name).Str(a.Desc);
			if (a.ArticleType == 1)
			{
				w.I16(a.LevelLimit).U8(a.EquipType).U8(a.EquipCell).U8(0).U8(a.Material).U8(a.ArticleType).I32(a.SellPrice)
					.Count(1).U8(a.EquipType).I16s(new[] { 10, 20, 30 }).U8(0);
				type = 0x80000031;
			}
			else if (a.ArticleType == 2)
			{
				w.I16(0).Str("").I64(0).U8(a.Material).U8(a.ArticleType).I32(a.SellPrice);
				type = 0x80000032;
			}
			else w.U8(a.Material).U8(a.ArticleType).I32(a.SellPrice);
			s.Reply(f, type, w);
		}

		// ---------------------------------------------------------------- bag and equipment

		/// <summary>
		/// QUERY_KNAPSACK_RES: the 8 bag cells in order (an empty cell is article -1); the depot (type 1) is empty. The reply
		/// to f, or a push when f is null; then QUERY_EQUIPMENT_RES for each equipment in the bag, whose catalogue entry has no property lines.
		/// </summary>
		public static void SendBag(Session s, Frame f, Account a, int type, bool sort)
		{
			W w = new W().U8(type).Count(0);
			if (a != null && type == 0)
			{
				Cell(a, 0);
				if (sort) { List<Item> sorted = a.Bag.OrderBy(x => x.ArticleId == -1 ? int.MaxValue : x.ArticleId).ToList(); a.Bag.Clear(); a.Bag.AddRange(sorted); }
				w = new W().U8(0).Count(a.Bag.Count);
				foreach (Item i in a.Bag) i.Write(w);
			}
			s.Reply(f, 0x80000033, w);
			if (a == null || type != 0) return;
			foreach (int id in a.Bag.Select(i => i.ArticleId).Distinct())
			{
				ArticleRec art;
				if (Data.Articles.TryGetValue(id, out art) && art.ArticleType == 1) SendArticle(s, null, art);
			}
		}

		static void CellNotify(Session s, Frame f, Account a, int cell)
		{
			W w = new W().U8(0).I32(cell);
			Cell(a, cell).Write(w);
			s.Reply(f, 0x34, w);
		}

		static void UseItem(Session s, Frame f)
		{
			int cell = new R(f.Body).I32();
			Account a = AccountOrFail(s, f);
			if (a == null) return;
			Item it = Cell(a, cell);
			ArticleRec art;
			if (it == null || it.ArticleId == -1 || !Data.Articles.TryGetValue(it.ArticleId, out art) || art.ArticleType != 2)
			{
				Center.Fail(s, f, "USE_ITEM", "That cannot be used.");
				return;
			}
			if (art.Id == 4) a.Gold += 100;
			Battle b = Server.Battle;
			it.Number--;
			if (it.Number <= 0) a.Bag[cell] = Item.Empty();
			CellNotify(s, f, a, cell);
			if (art.Id == 1 && b != null && b.Account == a && b.Phase == Battle.PHASE_PLAY) Server.Log("   (repair kit used in battle)");
		}

		static void DiscardItem(Session s, Frame f)
		{
			int cell = new R(f.Body).I32();
			Account a = AccountOrFail(s, f);
			if (a == null) return;
			if (Cell(a, cell) == null) { Center.Fail(s, f, "DISCARD_ITEM", "No such cell."); return; }
			a.Bag[cell] = Item.Empty();
			CellNotify(s, f, a, cell);
		}

		public static W Table(Account a, int playerId)
		{
			W w = new W().I32(playerId).Count(TABLE_CELLS);
			for (int i = 0; i < TABLE_CELLS; i++) (a != null && a.Equipped[i] != null ? a.Equipped[i] : Item.Empty()).Write(w);
			return w;
		}

		static void UploadEquipment(Session s, Frame f)
		{
			R r = new R(f.Body);
			int tableCell = r.I32(), bagCell = r.I32();
			Account a = AccountOrFail(s, f);
			if (a == null) return;
			Item it = Cell(a, bagCell);
			ArticleRec art;
			if (tableCell < 0 || tableCell >= TABLE_CELLS || it == null || !Data.Articles.TryGetValue(it.ArticleId, out art) || art.ArticleType != 1)
			{
				Center.Fail(s, f, "UPLOAD_EQUIPMENT", "That cannot be equipped.");
				return;
			}
			Item old = a.Equipped[tableCell];
			a.Equipped[tableCell] = it;
			a.Bag[bagCell] = old ?? Item.Empty();
			W w = new W().U8(tableCell);
			it.Write(w);
			s.Reply(f, 0x61, w);
			CellNotify(s, null, a, bagCell);
		}

		public static W AllEquipment()
		{
			string[] names = { "Armor Plate", "Long Barrel", "Turbo Engine" };
			W w = new W().Count(names.Length);
			for (int i = 0; i < names.Length; i++)
				w.U8(101 + i).Str(names[i]).I16(300 + 100 * i).I16(100).U8(0).I32(1).U8(i).I16s(new[] { 10 + 5 * i }).Str(names[i] + ": better stats").Str("");
			return w;
		}

		// ---------------------------------------------------------------- tasks

		static TaskDef Def(string key) { return TaskDefs.Find(t => t.Key == key); }

		public static W Acceptable(Account a)
		{
			List<string> keys = a != null ? a.Acceptable : new List<string>();
			string future = TaskDefs.Select(t => t.Key).FirstOrDefault(k => a != null && !a.Acceptable.Contains(k) && a.Tasks.All(e => e.Key != k)) ?? "";
			return new W().Strs(keys).Str(future);
		}

		static W Entity(W w, TaskEntity e)
		{
			w.Str(e.Key).I32(e.Progress.Count);
			foreach (int p in e.Progress) w.I16(p);
			return w.U8(e.Status).I64(e.AcceptTime);
		}

		public static W TaskPak(Account a)
		{
			List<TaskEntity> l = a != null ? a.Tasks : new List<TaskEntity>();
			W w = new W().Count(l.Count);
			foreach (TaskEntity e in l) Entity(w, e);
			return w;
		}

		static void TaskInfo(Session s, Frame f)
		{
			string key = new R(f.Body).Str();
			TaskDef t = Def(key);
			if (t == null) { Center.Fail(s, f, "TASK_INFO", "No such task: " + key); return; }
			string map = Battle.MAP;
			W w = new W().Str(t.Key).Str(t.Name).Str(t.Sort).U8(t.Type).I32(1).I32(1).Str("npc1").Str("Crying Abyss").Str(map).I32(300).I32(300)
				.Str("npc1").Str(map).I32(300).I32(300).Str(t.Desc).Str("Accepted: " + t.Desc).Str("Not done yet: " + t.Desc).Str("Done: " + t.Name)
				.U8(0).I32(t.RewardMoney).I32(t.RewardExp).Count(0).Count(0).Count(0).I64(0).I64(t.Key.GetHashCode()) // the article arrays must stay empty
				.Count(1).Str(t.Goal).I16(t.GoalAmount).U8(0).Str(map).I32(0).I32(0);
			s.Reply(f, 0x80008003, w);
		}

		/// <summary>TASK_OPERATOR_REQ: 0 accept, 1 hand in (when done), 2 give up. The first message it causes carries the request's seq.</summary>
		static void TaskOperator(Session s, Frame f)
		{
			R r = new R(f.Body);
			int op = r.U8();
			string key = r.Str();
			Account a = AccountOrFail(s, f);
			if (a == null) return;
			string why = Operate(s, f, a, op, key);
			if (why != null) Center.Fail(s, f, "TASK_OPERATOR", why);
		}

		public static string Operate(Session s, Frame f, Account a, int op, string key)
		{
			TaskDef t = Def(key);
			TaskEntity e = a.Tasks.Find(x => x.Key == key);
			int seq = f != null ? f.Seq : -1;
			if (t == null) return "No such task.";
			if (op == 0)
			{
				if (e != null) return "Task already accepted.";
				if (!a.Acceptable.Contains(key)) return "That task cannot be accepted now.";
				a.Acceptable.Remove(key);
				e = new TaskEntity { Key = key, Progress = new List<int> { 0 }, Status = 0, AcceptTime = Server.Now() };
				a.Tasks.Add(e);
				s.Send(0x8002, seq, new W().Str(key).ToArray());
				s.Push(0x8006, Entity(new W(), e));
			}
			else if (op == 1)
			{
				if (e == null || e.Status != 1) return "The task is not done yet.";
				a.Tasks.Remove(e);
				a.Gold += t.RewardMoney;
				a.SummonerExp += t.RewardExp;
				s.Send(0x8009, seq, new W().Str(key).ToArray());
				if (t.Type != 0) { a.Acceptable.Add(key); s.Push(0x8001, new W().Str(key)); }
			}
			else if (op == 2)
			{
				if (e == null) return "That task was not accepted.";
				a.Tasks.Remove(e);
				a.Acceptable.Add(key);
				s.Send(0x8007, seq, new W().Str(key).ToArray());
				s.Push(0x8001, new W().Str(key));
			}
			else return "Unknown operation.";
			return null;
		}

		/// <summary>A monster or player killed in battle advances the matching tasks (TASK_ENTITY_NOTIFY).</summary>
		public static void Progress(Session s, Account a, string goal)
		{
			if (s == null || a == null) return;
			foreach (TaskEntity e in a.Tasks)
			{
				TaskDef t = Def(e.Key);
				if (t == null || t.Goal != goal || e.Status != 0) continue;
				e.Progress[0] = Math.Min(t.GoalAmount, e.Progress[0] + 1);
				if (e.Progress[0] >= t.GoalAmount) e.Status = 1;
				W w = new W().Str(e.Key).I32(e.Progress.Count);
				foreach (int p in e.Progress) w.I16(p);
				s.Push(0x8005, w.U8(e.Status));
			}
		}

		// ---------------------------------------------------------------- NPC and chat

		static void ClickNpc(Session s, Frame f)
		{
			int id = new R(f.Body).I32();
			Account a = Center.Acc(s);
			string text = "[b]Quartermaster[/b]: Commander, the Abyss is full of monsters.";
			if (a != null && a.Acceptable.Count > 0) text += "\nTasks: " + string.Join(", ", a.Acceptable.Select(k => Def(k) != null ? Def(k).Name : k).ToArray());
			s.Reply(f, 0x1F04, new W().I32(id).Str(text).Strs(new[] { "Accept", "Bye" }));
		}

		static void MessageSend(Session s, Frame f)
		{
			R r = new R(f.Body);
			int channel = r.U8(), receiver = r.I32();
			string text = r.Str();
			int n = r.I32();
			List<Item> items = new List<Item>();
			for (int i = 0; i < n; i++)
			{
				Item it = new Item { ArticleId = r.I32(), Number = r.U8(), Bound = r.Bool(), Enhance = r.U8(), OverTime = r.I64() };
				int m = r.I32();
				for (int k = 0; k < m; k++) it.Inbeds.Add(r.I32());
				items.Add(it);
			}
			Account a = Center.Acc(s);
			string name = a != null && a.HasSummoner ? a.SummonerName : "Player";
			W w = new W().U8(channel).I64(Server.Now()).I32(a != null ? a.SummonerId : 0).U8(0).Str(name).I32(receiver).Str("").Str(text).Count(items.Count);
			foreach (Item it in items) it.Write(w);
			s.Reply(f, 0xF01, w);
		}

		/// <summary>MESSAGE_PUSH_REQ 0xF01 from someone else (channel: 0 general, 1 system, 3 private, 8 bulletin).</summary>
		public static void Chat(Session s, int channel, int senderId, string sender, string text)
		{
			Account a = Center.Acc(s);
			s.Push(0xF01, new W().U8(channel).I64(Server.Now()).I32(senderId).U8(0).Str(sender).I32(a != null ? a.SummonerId : 0)
				.Str(a != null && a.HasSummoner ? a.SummonerName : "").Str(text).Count(0));
		}
	}
}
