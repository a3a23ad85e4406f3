/*
 * Covers start-up through Sessions given an explicit language, saved prefs or accounts file: the
 * first screens, the notice and login exchange, registering, reconnecting, a server-forced offline
 * and clock sync. Many checks read the server's log, which lists each message with its direction,
 * connection number, hex id and name. UntilServer polls that log every 100 ms without sending the
 * player any command. English and Chinese locales are passed to the player as LANG.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

/// <summary>Start-up, connection and notice, login, register, reconnect, offline/quit, clock sync.</summary>
public class StartupTests
{
	const string English = "en_US.UTF-8", Chinese = "zh_CN.UTF-8";

	/// <summary>Waits until the server's log matches the pattern.</summary>
	static void UntilServer(Session s, string pattern, int seconds = 30)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!Regex.IsMatch(s.ServerOutput, pattern))
		{
			Assert.True(DateTime.Now < end, "timed out waiting for /" + pattern + "/\n--- server ---\n" + s.ServerOutput + "\n--- player ---\n" + s.PlayerOutput);
			Thread.Sleep(100);
		}
	}

	static int Count(string text, string pattern)
	{
		return Regex.Matches(text, pattern, RegexOptions.Multiline).Count;
	}

	/// <summary>
	/// Each root must appear exactly once at top level; a second copy after loginScene is entered
	/// again would raise its count to 2.
	/// </summary>
	static void AssertRootsOnce(string screen)
	{
		foreach (var root in new[] { "Global", "Main Camera", "UIRoot", "WeChatCallBack" })
			Assert.Equal(1, Count(screen, "^" + root + " @"));
	}

	[Fact]
	public void StartTheGame()
	{
		using (var s = new Session(server: true, lang: Chinese))
		{
			// WeChatCallBack is the last root in the pattern, so the roots are counted only once
			// it has appeared.
			AssertRootsOnce(s.UntilShown(null, "scene loginScene\n[\\s\\S]*\nWeChatCallBack @"));
			s.EnterBattle();
			s.Do("click UIRoot/InGamePanel/auto AutoFire");
			// With the Chinese locale, the AutoFire label is expected in Chinese.
			Assert.Contains("label=\"自动开火\"", s.Do("show UIRoot/InGamePanel/auto"));
			// Back from the battle's end enters loginScene again.
			s.Operator("end");
			s.UntilShown("UIRoot/TGameEndPanel", "m_BtnBack @");
			s.Do("click UIRoot/TGameEndPanel/m_BtnBack");
			string screen = s.UntilShown(null, "scene loginScene\n[\\s\\S]*\n  MainMenu @");
			AssertRootsOnce(screen);
		}
	}

	[Fact]
	public void ConnectAndGetTheNotice()
	{
		using (var s = new Session())
		{
			s.LogIn();
			// The notice request and its answer on connection #1 must both come before the login
			// request on that same connection.
			Assert.Matches("<- #1 0x000FF009 CLIENT_NOTICE_REQ[\\s\\S]*-> #1 0x000FF00A CLIENT_NOTICE_RES[\\s\\S]*<- #1 0x000FF002 CLIENT_LOGIN_REQ", s.ServerOutput);
			Assert.Contains("m_LblDesc @(0,0,0) label=\"Welcome to Tank Battle! The local test server is open.\"", s.Do("show UIRoot/TPopPanel"));
		}
	}

	[Fact]
	public void LogIn()
	{
		// Both sessions share one accounts file, so the second server knows the account the first
		// one created.
		string prefs, summoner, accounts = Path.Combine(Path.GetTempPath(), "accounts-" + Guid.NewGuid().ToString("N") + ".txt");
		using (var s = new Session(server: true, lang: English, accounts: accounts))
		{
			string menu = s.LogIn();
			Match account = Regex.Match(s.ServerOutput, "new account (\\S+) / (\\S+)");
			Assert.True(account.Success, s.ServerOutput);
			// The game login is carried by a second connection, #2.
			Assert.Matches("<- #2 0x0000F004 USER_LOGIN_REQ", s.ServerOutput);
			Assert.Contains("m_LblCoin @(0,0,0) label=\"1000\"", s.Do("show UIRoot/StartMenu"));
			summoner = Regex.Match(menu, "summoner @.*\n\\s*name @\\S+ label=\"([^\"]+)\"").Groups[1].Value;
			// Quitting the player writes PlayerPrefs.txt, which is read here before Dispose
			// deletes DataPath.
			s.Do("quit");
			prefs = File.ReadAllText(Path.Combine(s.DataPath, "PlayerPrefs.txt"));
			// Each prefs line is key, tab, value; the trailing newline makes the value match
			// exactly.
			Assert.Contains("UserName\t" + account.Groups[1].Value + "\n", prefs);
			Assert.Contains("UserPassword\t" + account.Groups[2].Value + "\n", prefs);
		}
		// The saved account logs in again, with the same summoner.
		using (var s = new Session(server: true, lang: English, prefs: prefs, accounts: accounts))
		{
			Assert.Contains("label=\"" + summoner + "\"", s.LogIn());
			// With no new account and no CREATE_PLAYER_REQ, the saved prefs must have been used.
			Assert.DoesNotContain("new account", s.ServerOutput);
			Assert.DoesNotContain("CREATE_PLAYER_REQ", s.ServerOutput);
		}
		File.Delete(accounts);
	}

	[Fact]
	public void Register()
	{
		// Eight hex characters keep the names distinct from run to run.
		string id = Guid.NewGuid().ToString("N").Substring(0, 8);
		// The prefs name an account the server does not have, so the register panel opens.
		using (var s = new Session(server: true, lang: English, prefs: "UserName\tnobody" + id + "\nUserPassword\tx\n"))
		{
			s.UntilShown("UIRoot/TRegisterPanel", "m_LblRegisterTip @\\S+ label=\"No such account: please register.\"");
			// Only the name is typed at first, so the empty password draws the tip.
			s.Do("type UIRoot/TRegisterPanel/m_LblUserName tanker" + id);
			s.Do("click UIRoot/TRegisterPanel/m_BtnRegister");
			s.UntilShown("UIRoot/TRegisterPanel", "m_LblRegisterTip @\\S+ label=\"Name and password must not be empty.\"");
			s.Do("type UIRoot/TRegisterPanel/m_LblPwd secret");
			s.Do("click UIRoot/TRegisterPanel/m_BtnRegister");
			s.LogIn();
			Assert.Contains("registered tanker" + id, s.ServerOutput);
		}
	}

	[Fact]
	public void Reconnect()
	{
		using (var s = new Session(server: true, lang: English))
		{
			s.LogIn();
			s.Operator("drop");
			s.UntilShown("UIRoot/TShowWaitingPanel", "m_lblDes @\\S+ label=\"Reconnecting...\"");
			// After the drop, connection #3 must send PLAYER_RECONNECT_REQ and receive
			// SELECT_PLAYER_RES, and then the waiting panel closes.
			UntilServer(s, "<- #3 0x0000F003 PLAYER_RECONNECT_REQ[\\s\\S]*-> #3 0x80000012 SELECT_PLAYER_RES");
			s.UntilShown("UIRoot/TShowWaitingPanel", "is not active");
			Assert.Contains("\n  MainMenu @", s.Do("show UIRoot"));
		}
	}

	[Fact]
	public void ReconnectGivesUpWhenTheServerIsGone()
	{
		using (var s = new Session(server: true, lang: English))
		{
			s.LogIn();
			s.Operator("quit");
			s.UntilShown("UIRoot/TShowWaitingPanel", "m_lblDes @\\S+ label=\"Reconnecting...\"");
			// 45 s rather than the default 30, leaving time for the reconnect attempts to run out.
			s.UntilShown("UIRoot/TPopPanel", "m_LblDesc @\\S+ label=\"Reconnection failed\"", 45);
		}
	}

	[Fact]
	public void GoOfflineAndQuit()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Operator("offline Closed for the night");
			string screen = s.UntilShown("UIRoot", "m_LblDesc @\\S+ label=\"Closed for the night\"");
			// The offline popup appears with StartMenu shown and MainMenu gone.
			Assert.Contains("\n  StartMenu @", screen);
			Assert.DoesNotContain("\n  MainMenu @", screen);
			s.Do("quit");
			// Quitting the player sends OFF_LINE_REQ on #2 before that connection closes.
			UntilServer(s, "<- #2 0x00000009 OFF_LINE_REQ[\\s\\S]*#2 closed");
		}
	}

	[Fact]
	public void ClockSync()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Operator("sync");
			// The lazy [\s\S]*? takes the first TIME_SYNC_REQ after > sync and captures its
			// negative seq; \1 requires the response to carry that same seq.
			UntilServer(s, @"> sync\n[\s\S]*?TIME_SYNC_REQ seq=(-\d+)[\s\S]*<- #2 0x80000000 TIME_SYNC_RES seq=\1 ", 10);
			s.Operator("time 321");
			s.UntilShown("UIRoot/InGamePanel/net", "label=\"321\"");
		}
	}
}
