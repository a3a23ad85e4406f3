// Stand-in for the game's servers (see README): the little state it keeps (accounts, summoners, heroes,
// gold, boosts, bag, tasks) and its tables (careers, skills, articles, shop prices). Accounts are also kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace GameServer
{
	public class Item
	{
		public int ArticleId, Number = 1, Enhance;
		public bool Bound;
		public long OverTime;
		public List<int> Inbeds = new List<int>();

		/// <summary>An empty bag or equipment cell: article -1 (ArticleManager.GetItemByArticleId).</summary>
		public static Item Empty() { return new Item { ArticleId = -1, Number = 0 }; }

		public W Write(W w)
		{
			return w.I32(ArticleId).U8(Number).Bool(Bound).U8(Enhance).I64(OverTime).I32s(Inbeds);
		}
	}

	public class TaskEntity
	{
		public string Key;
		public List<int> Progress = new List<int>();
		public int Status; // TaskStatus: 0 received but undone, 1 done, 2 failed
		public long AcceptTime;
	}

	public class Account
	{
		public string Name, Pwd;
		public int UserId;
		public bool NewPassport;
		public int Gold = 1000, Jade = 100;
		public long XpBoostEnd, LvBoostEnd; // server ms
		public long FreeCoinNext;
		// the summoner (none until created)
		public int SummonerId;
		public string SummonerName;
		public int SummonerLevel = 1, SummonerExp;
		public List<int> Heroes = new List<int> { 0 };
		public List<Item> Bag = new List<Item>();
		public Item[] Equipped = new Item[6];
		public List<string> Acceptable = new List<string>();
		public List<TaskEntity> Tasks = new List<TaskEntity>();

		public bool HasSummoner { get { return SummonerId != 0; } }
		public int SummonerNextExp { get { return 100 * SummonerLevel; } }
		public long XpLeft { get { return Math.Max(0, XpBoostEnd - Server.Now()); } }
		public long LvLeft { get { return Math.Max(0, LvBoostEnd - Server.Now()); } }
	}

	public class CareerRec
	{
		public int Id;
		public string Key, Name, Title, Desc;
		public int GoldPrice, JadePrice, Status; // Status: 0 free, 1 on sale, 10 coming
		public int[] Upgrade;
		public int UpLevel, Number;
		public string[] SkillNames = new string[5], SkillDescs = new string[5];
	}

	public class ArticleRec
	{
		public int Id, Otype, Icon, Color, Material, ArticleType, SellPrice, LevelLimit, EquipType, EquipCell;
		public string Name, Desc;
	}

	public static class Data
	{
		public static readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
		public static Account LastLogin;
		static int s_nextUser = 10001, s_nextSummoner = 50001;
		static readonly Random s_rand = new Random();
		public static Random Rand { get { return s_rand; } }

		public const string VERSION = "0.4.1";
		public const int START_GOLD = 1000, START_JADE = 100;
		/// <summary>Boosts in the shop: name (as the client sends it) -> type, price in gold, length in ms.</summary>
		public static readonly string[] BoostNames = { "0", "1" };
		public static readonly int[] BoostPrices = { 200, 500 };
		public const long BOOST_MS = 3600 * 1000L;

		public static readonly List<CareerRec> Careers = new List<CareerRec>();
		public static readonly Dictionary<int, ArticleRec> Articles = new Dictionary<int, ArticleRec>();

		static readonly string[] s_first = { "Brave", "Silent", "Swift", "Iron", "Thunder", "Lucky" };
		static readonly string[] s_last = { "Tank", "Gunner", "Captain", "Knight", "Hunter", "Rookie" };

		public static string RandomName()
		{
			return s_first[s_rand.Next(s_first.Length)] + s_last[s_rand.Next(s_last.Length)] + s_rand.Next(10, 100);
		}

		/// <summary>Where accounts are kept between runs (a saved login must still work after a restart); null keeps them in memory only.</summary>
		public static string AccountsFile;
		static string s_saved = "";

		/// <summary>One line an account: name, password, user id, gold, jade, boost ends, summoner id, name, level, EXP, heroes.</summary>
		public static void SaveAccounts()
		{
			if (AccountsFile == null) return;
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (Account a in Accounts.Values)
				sb.Append(string.Join("\t", new[] { a.Name, a.Pwd, a.UserId.ToString(), a.Gold.ToString(), a.Jade.ToString(), a.XpBoostEnd.ToString(),
					a.LvBoostEnd.ToString(), a.SummonerId.ToString(), a.SummonerName ?? "", a.SummonerLevel.ToString(), a.SummonerExp.ToString(),
					string.Join(",", a.Heroes.Select(h => h.ToString()).ToArray()) })).Append('\n');
			string text = sb.ToString();
			if (text == s_saved) return;
			try
			{
				File.WriteAllText(AccountsFile + ".tmp", text);
				if (File.Exists(AccountsFile)) File.Delete(AccountsFile);
				File.Move(AccountsFile + ".tmp", AccountsFile);
				s_saved = text;
			}
			catch (Exception e) { Server.Log("   accounts not saved: " + e.Message); }
		}

		static void LoadAccounts()
		{
			if (AccountsFile == null || !File.Exists(AccountsFile)) return;
			foreach (string line in File.ReadAllLines(AccountsFile))
			{
				string[] f = line.Split('\t');
				if (f.Length < 12) continue;
				Account a = NewAccount(f[0], f[1]);
				a.UserId = int.Parse(f[2]);
				a.Gold = int.Parse(f[3]);
				a.Jade = int.Parse(f[4]);
				a.XpBoostEnd = long.Parse(f[5]);
				a.LvBoostEnd = long.Parse(f[6]);
				a.SummonerId = int.Parse(f[7]);
				a.SummonerName = f[8].Length > 0 ? f[8] : null;
				a.SummonerLevel = int.Parse(f[9]);
				a.SummonerExp = int.Parse(f[10]);
				a.Heroes = f[11].Split(',').Where(h => h.Length > 0).Select(int.Parse).ToList();
				s_nextUser = Math.Max(s_nextUser, a.UserId + 1);
				s_nextSummoner = Math.Max(s_nextSummoner, a.SummonerId + 1);
			}
			Server.Log("accounts: " + Accounts.Count + " from " + AccountsFile);
		}

		public static Account NewAccount(string name, string pwd)
		{
			Account a = new Account();
			a.UserId = s_nextUser++;
			a.Name = string.IsNullOrEmpty(name) ? "u" + a.UserId : name;
			a.Pwd = string.IsNullOrEmpty(pwd) ? RandomPassword() : pwd;
			a.Gold = START_GOLD;
			a.Jade = START_JADE;
			a.Bag.Add(new Item { ArticleId = 1, Number = 3 });
			a.Bag.Add(new Item { ArticleId = 2, Number = 1 });
			a.Bag.Add(new Item { ArticleId = 4, Number = 2 });
			a.Bag.Add(new Item { ArticleId = 5, Number = 1 });
			a.Equipped[1] = new Item { ArticleId = 3 }; // the Long Barrel in its cell, so the equipment table shows one piece
			a.Acceptable.Add("T1");
			a.Acceptable.Add("T2");
			Accounts[a.Name] = a;
			return a;
		}

		public static void CreateSummoner(Account a, string name)
		{
			a.SummonerId = s_nextSummoner++;
			a.SummonerName = string.IsNullOrEmpty(name) ? RandomName() : name;
		}

		public static bool SummonerNameTaken(string name)
		{
			foreach (Account a in Accounts.Values) if (a.HasSummoner && a.SummonerName == name) return true;
			return false;
		}

		static string RandomPassword()
		{
			const string chars = "abcdefghijkmnpqrstuvwxyz23456789";
			char[] c = new char[8];
			for (int i = 0; i < c.Length; i++) c[i] = chars[s_rand.Next(chars.Length)];
			return new string(c);
		}

		public static void Init()
		{
			string[] names = { "Tank", "Twin", "Sniper", "Machine Gun", "Flank Guard" };
			int[] status = { 0, 0, 0, 1, 10 };
			int[][] upgrade = { new[] { 1, 2 }, new[] { 3 }, new[] { 4 }, new int[0], new int[0] };
			int[] upLevel = { 0, 15, 15, 30, 30 };
			int[] number = { 1, 2, 1, 3, 2 };
			for (int i = 0; i < 5; i++)
			{
				CareerRec c = new CareerRec
				{
					Id = i, Key = "Tank" + i, Name = names[i], Title = names[i], Desc = names[i] + ".",
					GoldPrice = 500 * i, JadePrice = 50 * i, Status = status[i], Upgrade = upgrade[i], UpLevel = upLevel[i], Number = number[i]
				};
				for (int k = 0; k < 5; k++) { c.SkillNames[k] = c.Name + " skill " + (k + 1); c.SkillDescs[k] = c.Name + " skill " + (k + 1) + "."; }
				Careers.Add(c);
			}
			ReadCareersXml();

			AddArticle(new ArticleRec { Id = 1, Icon = 1, Name = "Repair Kit", Desc = "Restores 200 health.", Material = 2, ArticleType = 2, SellPrice = 10 });
			AddArticle(new ArticleRec { Id = 2, Icon = 2, Color = 1, Name = "Armor Plate", Desc = "Adds 5 defence.", Material = 1, ArticleType = 1, SellPrice = 50, LevelLimit = 1, EquipType = 0, EquipCell = 0 });
			AddArticle(new ArticleRec { Id = 3, Icon = 3, Color = 2, Name = "Long Barrel", Desc = "Bullets fly 10% faster.", Material = 1, ArticleType = 1, SellPrice = 80, LevelLimit = 5, EquipType = 1, EquipCell = 1 });
			ReadArticlesXml();
			// two articles the client's own catalogue does not hold, so it has to ask for them
			AddArticle(new ArticleRec { Id = 4, Icon = 4, Color = 1, Name = "Gold Bag", Desc = "Open it for 100 gold.", Material = 0, ArticleType = 2, SellPrice = 50 });
			AddArticle(new ArticleRec { Id = 5, Icon = 5, Color = 3, Name = "Turbo Engine", Desc = "Drives 10% faster.", Material = 1, ArticleType = 1, SellPrice = 120, LevelLimit = 3, EquipType = 2, EquipCell = 2 });

			LoadAccounts();
			if (!Accounts.ContainsKey("demo")) CreateSummoner(NewAccount("demo", "demo"), "DemoPlayer");
		}

		static void AddArticle(ArticleRec a) { Articles[a.Id] = a; }

		static string DataFile(string name)
		{
			return Path.Combine("Assets", Path.Combine("Resources", Path.Combine("Data", name)));
		}

		static int Int(XmlElement e, string attr, int def)
		{
			int v;
			return int.TryParse(e.GetAttribute(attr), out v) ? v : def;
		}

		/// <summary>Prices, statuses, titles and skill texts from the client's careers file (Assets/Resources/Data/Careers.xml) when it is there.</summary>
		static void ReadCareersXml()
		{
			string path = DataFile("Careers.xml");
			if (!File.Exists(path)) return;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				foreach (XmlElement e in doc.GetElementsByTagName("Career"))
				{
					int id = Int(e, "Id", -1);
					if (id < 0 || id >= Careers.Count) continue;
					CareerRec c = Careers[id];
					if (e.HasAttribute("Title")) c.Title = e.GetAttribute("Title");
					if (e.HasAttribute("Description")) c.Desc = e.GetAttribute("Description");
					c.GoldPrice = Int(e, "GoldPrice", c.GoldPrice);
					c.JadePrice = Int(e, "JadePrice", c.JadePrice);
					c.Status = Int(e, "Status", c.Status);
					int k = 0;
					foreach (XmlElement sk in e.GetElementsByTagName("Skill"))
					{
						if (k >= 5) break;
						c.SkillNames[k] = sk.GetAttribute("Name");
						c.SkillDescs[k] = sk.GetAttribute("Desc");
						k++;
					}
				}
				Server.Log("careers: prices and texts from " + path);
			}
			catch (Exception e) { Server.Log("careers file not used: " + e.Message); }
		}

		/// <summary>The article catalogue from the client's own file (Assets/Resources/Data/Articles.xml), so both agree.</summary>
		static void ReadArticlesXml()
		{
			string path = DataFile("Articles.xml");
			if (!File.Exists(path)) return;
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				foreach (XmlElement e in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
				{
					int id = Int(e, "Id", -1);
					if (id < 0) continue;
					AddArticle(new ArticleRec
					{
						Id = id, Icon = Int(e, "Icon", 0), Otype = Int(e, "Otype", 0), Material = Int(e, "Material", 0), Desc = e.GetAttribute("Description"),
						SellPrice = Int(e, "SellPrice", 0), ArticleType = Int(e, "ArticleType", 0), Color = Int(e, "ColorType", 0), Name = e.InnerText.Trim(),
						LevelLimit = Int(e, "LevelLimit", 1), EquipType = Int(e, "EquipmentType", 0), EquipCell = Int(e, "EquipmentCell", 0)
					});
				}
				Server.Log("articles: catalogue from " + path);
			}
			catch (Exception e) { Server.Log("articles file not used: " + e.Message); }
		}

		/// <summary>The careers list of USER_LOGIN_RES / QUICK_START_RES: {str Key, str Name, A&lt;i16&gt; Skin, A&lt;u8&gt; Upgrade, i8 Number, u8 UpLevel}.</summary>
		public static W CareersBody()
		{
			W w = new W().Count(Careers.Count);
			foreach (CareerRec c in Careers)
				w.Str(c.Key).Str(c.Name).I16s(new[] { 0 }).U8s(c.Upgrade).I8(c.Number).U8(c.UpLevel);
			return w;
		}

		// ---- skills: line skills 0..4 (one per career, the tanks' common attack), range skills 5..7, self skill 8.
		public const int LINE_SKILLS = 5, SKILL_COUNT = 9;
		public const int RANGE_AOE = 5, RANGE_CONE = 6, RANGE_CHARGE = 7, SELF_AURA = 8;
		// the client's SkillRangeType: Aoe 0, Cone 1, Charge 2, Line 3, SelfAura 4
		public const int SR_AOE = 0, SR_CONE = 1, SR_CHARGE = 2, SR_LINE = 3, SR_SELF_AURA = 4;
		/// <summary>Effect numbers as Assets/Resources/Data/Effects.xml holds them: the bullet of career n is MOVINGEFFECTSUMMONED n,
		/// the hit TARGETEFFECTSUMMONED 0, the ground effect VERTICALEFFEACTSUMMONED 0.</summary>
		public const int HIT_EFFECT = 0, GROUND_EFFECT = 0;

		/// <summary>ACTIVE_SKILL_DATA_REQ 0x41: line, range and self skills in the client's read order.</summary>
		public static W SkillData()
		{
			W w = new W().Count(LINE_SKILLS);
			for (int id = 0; id < LINE_SKILLS; id++)
			{
				int n = Careers[id].Number;
				List<int> effects = new List<int>(), angles = new List<int>(), scales = new List<int>(), speeds = new List<int>();
				for (int k = 0; k < n; k++)
				{
					effects.Add(id);
					angles.Add(id == 4 ? k * 180 : id == 3 ? (k - 1) * 8 : n == 2 ? (k == 0 ? -5 : 5) : 0);
					scales.Add(id == 2 ? 36 : 30); // /30 on the client: 1.0 (1.2 for the sniper)
					speeds.Add(id == 2 ? 150 : 100); // percent of the bullet speed
				}
				w.I16(id).I16(1500).I8(-1).U8(SR_LINE).U8(1) // Id, EffectRange x100, MotionStyle, SelectTargetType, TargetCamp
					.I32s(effects).I32(n).I32s(angles).Bool(false).Bool(false)
					.I32(0).I32(100).I32(0).I32(300) // MotionGFX, MotionPrepareTime ms, ShakeCamera, AnimationClipTime
					.Bool(true).I16(-1).I16(0).I16(id == 4 ? 40 : 10) // isDamageSkill, nextSkill, interval, shootForce
					.I16s(scales).I16s(speeds);
			}
			int[] rangeIds = { RANGE_AOE, RANGE_CONE, RANGE_CHARGE };
			int[] rangeTypes = { SR_AOE, SR_CONE, SR_CHARGE };
			w.Count(rangeIds.Length);
			for (int i = 0; i < rangeIds.Length; i++)
				w.I16(rangeIds[i]).I16(800).I8(0).U8(rangeTypes[i]).U8(1).Bool(false)
					.I32(0).I32(200).I32(0).I32(500).Bool(true).I32(HIT_EFFECT).I16(-1).I16(0);
			w.Count(1);
			w.I16(SELF_AURA).I16(300).I8(0).U8(1).I32(0).I32(100).I32(0).I32(500).Bool(false).I16(-1).I16(0);
			return w;
		}
	}
}
