// Stand-in for the game's servers (see README): the center server and the game-server login: notice, accounts
// (login, register), the server list, careers, the summoner, skill data, the main page, the hero store, the shop
// (boosts, third-party pay orders, free coins), clock sync, offline and reconnect.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public static class Center
	{
		// CLIENT_LOGIN_RES / CLIENT_REGISTER_RES result codes (0 = success, as everywhere).
		public const int OK = 0, WRONG_PASSWORD = 1, NO_ACCOUNT = 2, NAME_TAKEN = 3, BAD_INPUT = 4, OLD_VERSION = 5;
		static readonly string[] s_reasons = { "", "Wrong password.", "No such account: please register.", "That name is taken.", "Name and password must not be empty.", "Your version is too old: please update." };
		static int s_nextSync = -1000;
		static int s_nextOrder = 1;

		public static void Register()
		{
			Server.On(0x000FF009, Notice);
			Server.On(0x000FF002, ClientLogin);
			Server.On(0x000FF001, ClientRegister);
			Server.On(0x000FF00D, (s, f) => s.Reply(f, 0x800FF00D, ServerList(new W())));
			Server.On(0x0000F004, UserLogin);
			Server.On(0x0000000A, QuickStart);
			Server.On(0x00000011, GetPlayers);
			Server.On(0x0000FF05, RandName);
			Server.On(0x00000010, CreatePlayer);
			Server.On(0x00000012, SelectPlayer);
			Server.On(0x00000040, QueryActiveSkill);
			Server.On(0x01000001, MainPage);
			Server.On(0x00000014, CareerSkill);
			Server.On(0x0000EA03, BuyGoods);
			Server.On(0x000FF00E, BuyBoost);
			Server.On(0x0000F00A, ThirdPay);
			Server.On(0x0000F012, FreeCoinReq);
			Server.On(0x00000009, Offline);
			Server.On(0x80000000, TimeSyncRes);
			Server.On(0x0000F003, PlayerReconnect);
			Server.On(0x0000FF00, (s, f) => { }); // SYSTEM_SETTING_REQ: nothing to answer
			Server.On(0x0000FF01, (s, f) => { }); // SYSTEM_FLOW_REQ
			Server.On(0x0000AA00, (s, f) => s.Reply(f, 0x8000AA00, new W().Count(0).Count(0).Count(0).Count(0)));
		}

		/// <summary>The account of a connection: the one that logged in on it, else the last one logged in (the game-server socket).</summary>
		public static Account Acc(Session s)
		{
			if (s.Account == null) s.Account = Data.LastLogin;
			return s.Account;
		}

		public static void Fail(Session s, Frame f, string operation, string description)
		{
			s.Reply(f, 0x80000003, new W().Str(operation).Str(description));
		}

		static void Notice(Session s, Frame f)
		{
			R r = new R(f.Body);
			string version = r.Str();
			r.I32(); r.Str();
			bool ok = string.CompareOrdinal(version, Data.VERSION) >= 0;
			s.Reply(f, 0x000FF00A, new W().U8(ok ? OK : OLD_VERSION)
				.Str(ok ? "Welcome to Tank Battle! The local test server is open." : s_reasons[OLD_VERSION])
				.Str(ok ? "" : "http://news.example:" + Http.PORT + "/gameserver/mm/update"));
		}

		static W ServerList(W w)
		{
			w.Count(2);
			w.I16(1).Str("Local server").Str("127.0.0.1:" + Server.PORT).U8(1);
			w.I16(2).Str("Server under maintenance").Str("127.0.0.1:" + Server.PORT).U8(3);
			return w;
		}

		static void ClientLogin(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.Str();
			string name = r.Str(), pwd = r.Str();
			int channel = r.I32();
			Account a;
			int code = OK;
			if (name.Length == 0)
			{
				a = Data.NewAccount("", "");
				a.NewPassport = true;
				Server.Log("   new account " + a.Name + " / " + a.Pwd);
			}
			else if (!Data.Accounts.TryGetValue(name, out a)) code = NO_ACCOUNT;
			else if (a.Pwd != pwd) code = WRONG_PASSWORD;
			else a.NewPassport = false;

			W w = new W();
			if (code == OK)
			{
				s.Account = a;
				Data.LastLogin = a;
				w.U8(OK).Str(a.Name).Str(a.Pwd).Count(2).I8(0).I8(1).I32(a.Gold).I64(a.XpLeft).I64(a.LvLeft)
					.I32(channel).Bool(a.NewPassport).I32(a.UserId);
			}
			else
			{
				s.Push(0x80000003, new W().Str("CLIENT_LOGIN").Str(s_reasons[code]));
				w.U8(code).Str(name).Str("").Count(0).I32(0).I64(0).I64(0).I32(channel).Bool(false).I32(0);
			}
			s.Reply(f, 0x800FF002, ServerList(w));
		}

		static void ClientRegister(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.Str();
			string name = r.Str(), pwd = r.Str();
			int code = name.Length == 0 || pwd.Length == 0 ? BAD_INPUT : Data.Accounts.ContainsKey(name) ? NAME_TAKEN : OK;
			if (code == OK)
			{
				Data.NewAccount(name, pwd);
				Server.Log("   registered " + name);
			}
			else s.Push(0x80000003, new W().Str("CLIENT_REGISTER").Str(s_reasons[code]));
			s.Reply(f, 0x800FF001, new W().U8(code).Str(name).Str(code == OK ? pwd : ""));
		}

		static void UserLogin(Session s, Frame f)
		{
			R r = new R(f.Body);
			string name = r.Str(), pwd = r.Str();
			Account a;
			if (name.Length > 0 && Data.Accounts.TryGetValue(name, out a))
			{
				if (a.Pwd != pwd) { Fail(s, f, "USER_LOGIN", s_reasons[WRONG_PASSWORD]); return; }
				s.Account = a;
				Data.LastLogin = a;
			}
			else if (name.Length > 0 || Acc(s) == null) { Fail(s, f, "USER_LOGIN", s_reasons[NO_ACCOUNT]); return; }
			s.Reply(f, 0x8000F004, Data.CareersBody());
		}

		static void QuickStart(Session s, Frame f)
		{
			R r = new R(f.Body);
			r.Str(); r.Str(); r.I16();
			string nick = r.Str(), user = r.Str();
			Account a;
			if (!Data.Accounts.TryGetValue(user, out a)) a = Data.NewAccount(user, "");
			if (!a.HasSummoner) Data.CreateSummoner(a, nick.Length > 0 && !Data.SummonerNameTaken(nick) ? nick : "");
			s.Account = a;
			Data.LastLogin = a;
			s.Reply(f, 0x8000000A, Data.CareersBody());
		}

		static void GetPlayers(Session s, Frame f)
		{
			Account a = Acc(s);
			W w = new W();
			if (a == null || !a.HasSummoner) w.Count(0);
			else w.Count(1).I32(a.SummonerId).Str(a.SummonerName).U8(a.SummonerLevel);
			s.Reply(f, 0x80000011, w);
		}

		static void RandName(Session s, Frame f)
		{
			string n;
			do n = Data.RandomName(); while (Data.SummonerNameTaken(n));
			s.Reply(f, 0x8000FF05, new W().Str(n));
		}

		static void CreatePlayer(Session s, Frame f)
		{
			string name = new R(f.Body).Str();
			Account a = Acc(s);
			if (a == null) { Fail(s, f, "CREATE_PLAYER", s_reasons[NO_ACCOUNT]); return; }
			if (!a.HasSummoner)
			{
				if (name.Length > 0 && Data.SummonerNameTaken(name)) { Fail(s, f, "CREATE_PLAYER", "That name is taken."); return; }
				Data.CreateSummoner(a, name);
				Server.Log("   summoner " + a.SummonerName + " created");
			}
			Selected(s, f, a, 1);
		}

		static void SelectPlayer(Session s, Frame f)
		{
			string name = new R(f.Body).Str();
			Account a = Acc(s);
			if (a == null) { Fail(s, f, "SELECT_PLAYER", s_reasons[NO_ACCOUNT]); return; }
			int type = 0;
			if (!a.HasSummoner)
			{
				Data.CreateSummoner(a, name.Length > 0 && !Data.SummonerNameTaken(name) ? name : "");
				type = 1;
			}
			Selected(s, f, a, type);
		}

		/// <summary>SELECT_PLAYER_RES, then the skill data (whose handling makes the client ask for the main page) and a clock sync.</summary>
		static void Selected(Session s, Frame f, Account a, int selectType)
		{
			s.Reply(f, 0x80000012, SelectPlayerBody(a, selectType));
			s.OnGame = true;
			SendSkills(s);
			TimeSync(s);
		}

		static W SelectPlayerBody(Account a, int selectType)
		{
			return new W().U8(selectType).I32(a.SummonerId).Str(a.SummonerName).U8(a.SummonerLevel).I32(a.SummonerExp).I32(a.SummonerNextExp)
				.Str("").I32(0).I32(0).Str("").I16s(a.Heroes).I16s(new[] { 0 });
		}

		static void SendSkills(Session s)
		{
			s.Push(0x80000040, new W().I32(Data.SKILL_COUNT).I32(0));
			s.Push(0x00000041, Data.SkillData());
		}

		static void QueryActiveSkill(Session s, Frame f)
		{
			s.Reply(f, 0x80000040, new W().I32(Data.SKILL_COUNT).I32(0));
			s.Push(0x00000041, Data.SkillData());
		}

		/// <summary>MAIN_PAGE_RES: news of the recorded battles (the last real one first), each naming its replay.</summary>
		static void MainPage(Session s, Frame f)
		{
			List<Replays.Recording> list = Replays.Newest(3);
			W w = new W().Count(list.Count);
			for (int i = 0; i < list.Count; i++)
				w.Str("http://news.example:" + Http.PORT + "/gameserver/mm/news" + i + ".png").Str(list[i].Title).Str(list[i].Name).I32(list[i].Views);
			s.Reply(f, 0x81000001, w);
		}

		static void CareerSkill(Session s, Frame f)
		{
			int id = new R(f.Body).I32();
			if (id < 0 || id >= Data.Careers.Count) { Fail(s, f, "CAREER_SKILL", "No such hero."); return; }
			CareerRec c = Data.Careers[id];
			s.Reply(f, 0x80000014, new W().I32(id).I32(id).Str(c.SkillNames[4]).Str(c.SkillDescs[4]).I8(-1));
		}

		static void BuyGoods(Session s, Frame f)
		{
			R r = new R(f.Body);
			int shop = r.I32(), index = r.I32(), coin = r.U8();
			Account a = Acc(s);
			string why = null;
			if (a == null) why = s_reasons[NO_ACCOUNT];
			else if (shop != 10 || index < 0 || index >= Data.Careers.Count) why = "No such goods.";
			else if (Data.Careers[index].Status == 10) why = "Not open yet.";
			else if (a.Heroes.Contains(index) || Data.Careers[index].Status == 0) why = "Already owned.";
			else if (coin == 0 && a.Gold < Data.Careers[index].GoldPrice) why = "Not enough gold.";
			else if (coin == 1 && a.Jade < Data.Careers[index].JadePrice) why = "Not enough jade.";
			else if (coin > 1) why = "Unknown currency.";
			if (why != null) { Fail(s, f, "BUY_GOODS", why); return; }
			if (coin == 0) a.Gold -= Data.Careers[index].GoldPrice; else a.Jade -= Data.Careers[index].JadePrice;
			a.Heroes.Add(index);
			s.Reply(f, 0x8000EA03, new W().I32(a.Jade).I32(a.Gold).I16s(a.Heroes));
		}

		static void BuyBoost(Session s, Frame f)
		{
			string name = new R(f.Body).Str();
			Account a = Acc(s);
			int type = Array.IndexOf(Data.BoostNames, name);
			string low = name.ToLowerInvariant();
			if (type < 0 && low.Contains("xp")) type = 0;
			if (type < 0 && low.Contains("lv")) type = 1;
			if (a == null) { Fail(s, f, "BUY_BOOST", s_reasons[NO_ACCOUNT]); return; }
			if (type < 0) { Fail(s, f, "BUY_BOOST", "No such goods."); return; }
			if (a.Gold < Data.BoostPrices[type]) { Fail(s, f, "BUY_BOOST", "Not enough gold."); return; }
			a.Gold -= Data.BoostPrices[type];
			long now = Server.Now();
			if (type == 0) a.XpBoostEnd = Math.Max(now, a.XpBoostEnd) + Data.BOOST_MS;
			else a.LvBoostEnd = Math.Max(now, a.LvBoostEnd) + Data.BOOST_MS;
			s.Reply(f, 0x800FF00E, new W().U8(type).I64(type == 0 ? a.XpLeft : a.LvLeft).I32(a.Gold));
		}

		/// <summary>An order id for WeChat pay. The pay never completes here, so nothing is ever credited.</summary>
		static void ThirdPay(Session s, Frame f)
		{
			R r = new R(f.Body);
			int rate = r.I32(), channel = r.I32();
			if (rate / 10 != channel) { Fail(s, f, "THIRD_PAY", "No such top-up item."); return; }
			string order = "WX" + DateTime.Now.ToString("yyyyMMddHHmmss") + (s_nextOrder++).ToString("D4");
			Server.Log("   pay order " + order + " for item " + rate + " (never paid)");
			s.Reply(f, 0x8000F00A, new W().Str(order));
		}

		static void FreeCoinReq(Session s, Frame f)
		{
			int type = new R(f.Body).I8();
			s.Reply(f, 0x8000F012, FreeCoin(Acc(s), type, false));
		}

		/// <summary>FREE_COIN_RES: 100 gold once an hour (the operator's gift ignores the hour).</summary>
		public static W FreeCoin(Account a, int type, bool gift)
		{
			if (a == null) return new W().I8(type).I8(1).I32(0).I32(0).I32(0).Str("");
			long now = Server.Now();
			bool ok = gift || now >= a.FreeCoinNext;
			int earn = ok ? 100 : 0;
			a.Gold += earn;
			if (ok && !gift) a.FreeCoinNext = now + 3600 * 1000L;
			int remain = (int)(Math.Max(0, a.FreeCoinNext - now) / 1000);
			return new W().I8(type).I8(ok ? 0 : 1).I32(remain).I32(earn).I32(a.Gold).Str("");
		}

		static void Offline(Session s, Frame f)
		{
			if (Server.Battle != null && Server.Battle.Client == s) Server.Battle.Leave();
			s.Reply(f, 0x80000009, new W().U8(0).Str("You are offline."));
		}

		/// <summary>TIME_SYNC_REQ 0x00 with its own (negative) seq; the client's TIME_SYNC_RES echoes it.</summary>
		public static void TimeSync(Session s)
		{
			int seq = s_nextSync--;
			long now = Server.Now();
			s.SyncSent[seq] = now;
			s.Send(0x00000000, seq, new W().I64(now).ToArray());
		}

		/// <summary>TIME_SYNC_RES: the round trip gives the delay, sent back as TIME_SETTING (now, delay).</summary>
		static void TimeSyncRes(Session s, Frame f)
		{
			long sent;
			if (!s.SyncSent.TryGetValue(f.Seq, out sent)) return;
			s.SyncSent.Remove(f.Seq);
			long now = Server.Now();
			s.NetworkDelay = (now - sent) / 2;
			TimeSetting(s);
		}

		public static void TimeSetting(Session s)
		{
			s.Push(0x00000001, new W().I64(Server.Now()).I64(s.NetworkDelay));
		}

		static void PlayerReconnect(Session s, Frame f)
		{
			int id = new R(f.Body).I32();
			Account a = null;
			foreach (Account x in Data.Accounts.Values) if (x.HasSummoner && x.SummonerId == id) a = x;
			if (a == null) { Fail(s, f, "PLAYER_RECONNECT", s_reasons[NO_ACCOUNT]); return; }
			s.Account = a;
			Data.LastLogin = a;
			s.OnGame = true;
			Battle b = Server.Battle;
			if (b != null && b.Account == a && b.InMap)
			{
				// Back into the battle: the full picture around, with the reconnect's seq.
				b.Client = s;
				s.Send(0x00000020, f.Seq, b.AroundAll().ToArray());
			}
			else s.Reply(f, 0x80000012, SelectPlayerBody(a, 0));
		}
	}
}
