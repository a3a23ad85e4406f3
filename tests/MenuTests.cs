/*
 * Drives the menus before a battle through a Session: each test logs in, sends click and show
 * commands to the player, and checks the printed screen and the server's log for the request names
 * it expects. The regexes depend on the player's screen dump, where each line reads name @position
 * followed by sprite= or label=, with children indented below. A change to that format or to a
 * widget's path breaks them. UntilShown is used where the server has to answer first; a direct
 * show is used where the click takes effect within the same command.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The main menu, the hero store, battle sign-up, hero pick and loading into the battle.</summary>
public class MenuTests
{
	/// <summary>
	/// Root of the hero store; its heroZone, nameZone and infoZone widgets are addressed below it.
	/// </summary>
	const string Store = "UIRoot/MainMenu/store/heroStore";

	[Fact]
	public void SummonerInfoAndNews()
	{
		using (var s = new Session())
		{
			string menu = s.LogIn();
			// The server logs the name it created for the fresh account, and the menu must show
			// that same name.
			string summoner = Regex.Match(s.ServerOutput, @"summoner (\S+) created").Groups[1].Value;
			Assert.Contains("name @(0,0,0) label=\"" + summoner + "\"", menu);
			Assert.Contains("level @(0,0,0) label=\"1\"", menu);
			// News come after the menu first shows, so this waits until an item's l label holds
			// some text.
			menu = s.UntilShown("UIRoot/MainMenu/mmnews", "l @\\S+ label=\"[^\"]+\"");
			Assert.Contains("aud @(0,0,0) label=\"", menu);
			Assert.Contains("MAIN_PAGE_REQ", s.ServerOutput);
			// The news image is fetched over HTTP separately: up to 20 waits of half a second each
			// (about 10 s) before the fetch is asserted.
			for (int i = 0; i < 20 && !s.ServerOutput.Contains("HTTP GET /gameserver/mm/news0.png -> 200"); i++) s.Do("wait 0.5");
			Assert.Contains("HTTP GET /gameserver/mm/news0.png -> 200", s.ServerOutput);
		}
	}

	[Fact]
	public void HeroStore()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu/menuZone/MM/store");
			string store = s.Do("show " + Store);
			// A lock child directly under head 3 marks a hero not yet owned; it is gone after the
			// purchase below.
			Assert.Matches(@"3 @\S+ sprite=Tank3\n\s*lock @", store);
			Assert.Matches(@"4 @\S+ sprite=Tank4\n\s*come @", store);
			// A fresh account starts with 1000 gold; buying through buyer 0 at 500 leaves 1000 −
			// 500 = 500.
			Assert.Contains("gold @(0,0,0) label=\"1000\"", store);
			s.Do("click " + Store + "/heroZone/scroll/heads/3");
			s.Do("wait 0.5");
			s.Do("click " + Store + "/nameZone/skills/4 ClickSkill");
			store = s.Do("show " + Store);
			Assert.Contains("heroTitle @(0,0,0) label=\"Machine Gun\"", store);
			Assert.Contains("desc @(0,0,0) label=\"A wide barrel spraying many small bullets.\"", store);
			Assert.Matches(@"0 @\S+\n\s*price @\S+ label=""500""", store);
			Assert.Matches(@"1 @\S+\n\s*price @\S+ label=""50""", store);
			Assert.Contains("name @(0,0,0) label=\"Bullet Storm\"", store);
			Assert.Contains("CAREER_SKILL_REQ", s.ServerOutput);
			// The purchase goes through the server, so the popup is waited for rather than read at
			// once.
			s.Do("click " + Store + "/infoZone/buyer/0 BuyHero");
			s.UntilShown("UIRoot/TPopPanel", "恭喜获得新英雄！");
			store = s.Do("show " + Store);
			Assert.Contains("gold @(0,0,0) label=\"500\"", store);
			Assert.DoesNotMatch(@"3 @\S+ sprite=Tank3\n\s*lock @", store);
			// Once the hero is owned, the buyer zone has no indented children left.
			Assert.DoesNotContain("buyer @(0,0,0)\n      ", store);
		}
	}

	[Fact]
	public void HeroStoreRefusesNoHeroOwnedAndComingHeroes()
	{
		using (var s = new Session())
		{
			s.LogIn();
			// Each BuyHero here is refused with a different popup text, depending on what is
			// selected: nothing on the main menu, the store's initial selection, then hero 4,
			// which carries the come marker. No BUY_GOODS_REQ reaches the server.
			s.Do("click UIRoot/MainMenu BuyHero");
			Assert.Contains("没有选定英雄，操作非法", s.Do("show UIRoot/TPopPanel"));
			s.Do("click UIRoot/MainMenu/menuZone/MM/store");
			s.Do("click " + Store + " BuyHero");
			Assert.Contains("已经拥有，操作非法", s.Do("show UIRoot/TPopPanel"));
			s.Do("click " + Store + "/heroZone/scroll/heads/4");
			s.Do("click " + Store + " BuyHero");
			Assert.Contains("尚未开放，操作非法", s.Do("show UIRoot/TPopPanel"));
			Assert.DoesNotContain("BUY_GOODS_REQ", s.ServerOutput);
		}
	}

	[Fact]
	public void SignUpForABattleAndCancel()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu/play/maps/1 SelectGameMap");
			// Selecting map 1 shows its on marker under imgBG.
			Assert.Contains("imgBG @(0,0,0)\n        on @", s.Do("show UIRoot/MainMenu/play"));
			s.Do("click UIRoot/MainMenu Send_PVP_Msg");
			// m_Cancel at indent two under MainMenu marks a pending sign-up; the title under true
			// is hidden meanwhile and comes back after the cancel.
			string menu = s.UntilShown("UIRoot/MainMenu", "\n  m_Cancel @");
			Assert.DoesNotMatch(@"true @\S+\n\s*title @", menu);
			Assert.Contains("BATTLEFIELD_APPLY_RES", s.ServerOutput);
			s.Do("click UIRoot/MainMenu/m_BtnCancel");
			menu = s.UntilShown("UIRoot/MainMenu", @"true @\S+\n\s*title @");
			Assert.DoesNotContain("\n  m_Cancel @", menu);
			Assert.Contains("sign-up cancelled", s.ServerOutput);
		}
	}

	[Fact]
	public void SignUpTwiceShowsTheServersRefusal()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu Send_Diep_Msg");
			s.UntilShown("UIRoot/MainMenu", "\n  m_Cancel @");
			// A second sign-up is sent while the first one stands, and the popup's text must
			// arrive from the exchange with the server.
			s.Do("click UIRoot/MainMenu Send_Diep_Msg");
			s.UntilShown("UIRoot/TPopPanel", "Already signed up.");
		}
	}

	[Fact]
	public void PickAHero()
	{
		// A summoner whose name holds braces: the pick shows it as it is.
		string accounts = Path.GetTempFileName();
		// One tab-separated account line: user ace, password pw, and {Ace} in the ninth field as
		// the summoner name.
		File.WriteAllText(accounts, "ace\tpw\t10001\t1000\t100\t0\t0\t20001\t{Ace}\t1\t0\t0\n");
		// The prefs make the player log in as ace, against the accounts file just written.
		using (var s = new Session(true, "en_US.UTF-8", "UserName\tace\nUserPassword\tpw\n", accounts))
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu Send_Diep_Msg");
			string panel = s.UntilShown("UIRoot/TSelectHeroPanel", "5 @\\S+ sprite=random");
			// The pick timer must read between 10 and 20.
			Assert.Matches(@"time @\S+ label=""(1\d|20)""", panel);
			s.Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/heads/3");
			// Hero 3 leaves the decide button inactive; hero 2 makes it usable again.
			Assert.Contains("m_btnSelectHero is not active", s.Do("show UIRoot/TSelectHeroPanel/m_btnSelectHero"));
			s.Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/heads/2");
			panel = s.Do("show UIRoot/TSelectHeroPanel");
			Assert.Contains("heroTitle @(0,0,0) label=\"Sniper\"", panel);
			Assert.Contains("skillIcon2_4", panel);
			Assert.Contains("lb @(0,0,0) label=\"就选我啦！\"", panel);
			s.Do("click UIRoot/TSelectHeroPanel/m_btnSelectHero");
			s.UntilShown("UIRoot/TSelectHeroPanel/heroZone/scroll/skills", "\n\\s*1 @");
			s.Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/skills/1");
			panel = s.Do("show UIRoot/TSelectHeroPanel");
			// The braces stay literal inside the [00ff00]…[-] colour markup around the name.
			Assert.Matches("selected0 @\\S+ sprite=Tank2\n\\s*name @\\S+ label=\"\\[00ff00\\]\\{Ace\\}\\[-\\]\"", panel);
			Assert.Matches("\n\\s*1 @\\S+\n(.*\n){2}\\s*check @", panel);
			// Once the pick goes through, the battle's crtPlay holds a Tank2 child.
			s.UntilShown(null, "\n  crtPlay @\\S+\n(    .*\n)*    Tank2 @");
			// Decide, the first skill picked by default, then the second skill clicked.
			Assert.Equal(3, Regex.Matches(s.ServerOutput, "SELECT_HERO_REQ").Count);
		}
		// Deleted after the using block, once Dispose has stopped the server that read this file.
		File.Delete(accounts);
	}

	[Fact]
	public void LoadIntoTheBattle()
	{
		using (var s = new Session())
		{
			string screen = s.EnterBattle();
			Assert.Contains("\n  crtPlay @", screen);
			Assert.Contains("\ndiepMap @", screen);
			Assert.Contains("ENTER_WORLD_REQ", s.ServerOutput);
			s.UntilShown(null, @"\n  npc\d+ @");
			// ENTER_GAME_REQ must appear exactly once over the whole load, even though NPCs arrive
			// after the in-game panel.
			Assert.Single(Regex.Matches(s.ServerOutput, "ENTER_GAME_REQ"));
			Assert.Contains("LOAD_PROGRESS_REQ", s.ServerOutput);
			Assert.Matches(@"name @\S+ label=""0k - Rookie""", s.UntilShown("UIRoot/InGamePanel", "Rookie"));
		}
	}
}
