using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The shop, WeChat top-up, backpack, equipment, tasks, NPCs, chat and free coins.</summary>
public class ShopAndItemsTests
{
	const string Pop = "UIRoot/TPopPanel";

	static void ClosePopup(Session s)
	{
		s.Do("click " + Pop + "/m_BtnSure Confirm");
	}

	/// <summary>Logs in, opens the shop and buys the level-15 boost (500 gold) twice: the fresh account's 1000 gold are spent.</summary>
	static void SpendAllGold(Session s)
	{
		s.LogIn();
		ClosePopup(s);
		s.Do("click UIRoot/StartMenu/m_BtnShop");
		for (int i = 0; i < 2; i++)
		{
			s.Do("click UIRoot/ShopPanel/goods/1 BuyBoost");
			s.UntilShown(Pop, "label=\"You got");
			ClosePopup(s);
		}
	}

	[Fact]
	public void BuyABoost()
	{
		using (var s = new Session())
		{
			s.LogIn();
			ClosePopup(s);
			s.Do("click UIRoot/StartMenu/m_BtnShop");
			Assert.Contains("num @(0,0,0) label=\"1000\"", s.Do("show UIRoot/ShopPanel"));
			s.Do("click UIRoot/ShopPanel/goods/1 BuyBoost");
			s.UntilShown(Pop, "label=\"You got Start at level 15!\"");
			Assert.Contains("num @(0,0,0) label=\"500\"", s.Do("show UIRoot/ShopPanel"));
			ClosePopup(s);
			s.Do("click UIRoot/ShopPanel/goods/1 BuyBoost");
			s.UntilShown("UIRoot/ShopPanel", "num @\\S+ label=\"0\"");
			ClosePopup(s);
			// Too dear now: "no money", no request, and its OK opens the charge page.
			s.Do("click UIRoot/ShopPanel/goods/0 BuyBoost");
			string pop = s.Do("show " + Pop);
			Assert.Contains("m_LblDesc @(0,0,0) label=\"Not enough gold\"", pop);
			Assert.Equal(2, Regex.Matches(s.ServerOutput, "CLIENT_BUY_BOOST_REQ").Count);
			ClosePopup(s);
			string shop = s.Do("show UIRoot/ShopPanel");
			Assert.Contains("charge @", shop);
			Assert.DoesNotContain("goods @", shop);
			// Back (charge -> goods -> start menu): the boost timer runs down there.
			s.Do("click UIRoot/ShopPanel ShowStartMenu");
			s.Do("click UIRoot/ShopPanel ShowStartMenu");
			string before = Regex.Match(s.Do("show UIRoot/StartMenu"), "m_LblLvBoost @\\S+ label=\"([^\"]+)\"").Groups[1].Value;
			Assert.StartsWith("1:59:", before);
			s.Do("wait 1.2");
			string after = Regex.Match(s.Do("show UIRoot/StartMenu"), "m_LblLvBoost @\\S+ label=\"([^\"]+)\"").Groups[1].Value;
			Assert.NotEqual(before, after);
		}
	}

	[Fact]
	public void TopUpWithWeChatCreditsNothing()
	{
		using (var s = new Session())
		{
			SpendAllGold(s);
			s.Do("click UIRoot/ShopPanel/goods/0 BuyBoost");
			ClosePopup(s);
			s.Do("click UIRoot/ShopPanel/charge/2 StartPay");
			s.Until("WeChat pay");
			Assert.Contains("CLIENT_QUERY_THIRD_PAY_REQ", s.ServerOutput);
			Assert.Matches("WeChat pay \\(app YOUR_WECHAT_APP_ID, partner YOUR_WECHAT_PARTNER_ID, prepay \\S+\\): answered errCode -2", s.PlayerOutput);
			s.Do("wait 1");
			Assert.Contains("num @(0,0,0) label=\"0\"", s.Do("show UIRoot/ShopPanel"));
			s.Operator("status");
			s.Do("wait 0.5");
			Assert.Matches("account \\S+ summoner \\S+ lv\\d+ gold 0 ", s.ServerOutput);
		}
	}

	[Fact]
	public void TasksAreSavedToTheTaskFile()
	{
		string file = Path.Combine(Session.Root, "Assets/Resources/MappingXmls/task/taskList.txt");
		File.Delete(file);
		try
		{
			using (var s = new Session())
			{
				s.LogIn();
				s.Operator("task offer");
				var end = System.DateTime.Now.AddSeconds(15);
				while (!File.Exists(file) && System.DateTime.Now < end) s.Do("wait 0.5");
				s.Do("wait 0.5");
				Assert.Contains("TASK_INFO_REQ", s.ServerOutput);
				// The task panel, from the start menu: the receivable list, a new account's T1 and T2 and the offered T3, names run together.
				s.Do("click UIRoot/StartMenu/m_BtnTask");
				s.Do("click UIRoot/PersonTaskPanelManager/contentReceivable LoadTaskContent");
				Assert.Matches("receivable @\\S+ label=\"可接任务:\\s*\\\\nClear the AbyssDaily PatrolTank Master\"", s.Do("show UIRoot/PersonTaskPanelManager"));
				// Accepted, T1 is in progress: the in-progress list names it.
				s.Operator("task accept T1");
				s.Do("wait 1");
				s.Do("click UIRoot/PersonTaskPanelManager/contentReceived LoadTaskContent");
				Assert.Matches("received @\\S+ label=\"进行中:\\s*\\\\nClear the Abyss\"", s.Do("show UIRoot/PersonTaskPanelManager"));
				// Offered again, the three tasks are asked for again.
				s.Operator("task offer");
				s.Do("wait 1");
			}
			var tasks = SerializeTool.Deserialize<Task>(file);
			Assert.NotNull(tasks);
			Task t1 = tasks.Find(t => t.Key == "T1");
			Assert.Equal("Clear the Abyss", t1.Name);
			Assert.Empty(t1.RewardArticleIds);
			// its goal, with the amount the server sent: destroy 5 monsters
			Assert.Equal(5, t1.Goals[0].GoalAmount);
			// each task is in the file once
			Assert.Equal(3, tasks.Count);
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void TalkToAnNpc()
	{
		string file = Path.Combine(Session.Root, "Assets/Resources/MappingXmls/task/taskList.txt");
		try
		{
			using (var s = new Session())
			{
				s.EnterBattle();
				string npc = Regex.Match(s.UntilShown("Global", "\n  npc1\\S* @"), "\n  (npc1\\S*) @").Groups[1].Value;
				// With T1 and T3 taken, only the repeatable T2 is left to take at the NPC: its click goes to the server.
				s.Operator("task offer");
				s.Do("wait 1.5");
				s.Operator("task accept T1");
				s.Operator("task accept T3");
				s.Do("wait 1");
				s.Do("click Global/" + npc);
				s.UntilShown(Pop, "label=\"\\[b\\]Quartermaster\\[/b\\]: Commander.*\\\\nTasks: Daily Patrol\"");
				Assert.Contains("CLICK_NPC_REQ", s.ServerOutput);
				Assert.DoesNotContain("[Exception]", s.PlayerOutput);
			}
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void ChatAndFreeCoins()
	{
		using (var s = new Session())
		{
			s.LogIn();
			ClosePopup(s);
			s.Operator("chat Hello tanks");
			s.UntilShown(Pop, "label=\"\\[综合\\] Rookie: Hello tanks\"");
			ClosePopup(s);
			s.Operator("system Restart soon");
			s.UntilShown(Pop, "label=\"\\[系统\\] System: Restart soon\"");
			ClosePopup(s);
			s.Operator("freecoin");
			s.UntilShown(Pop, "label=\"\\+100\"");
			Assert.Contains("m_LblCoin @(0,0,0) label=\"1100\"", s.Do("show UIRoot/StartMenu"));
		}
	}
}
