using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Skill points, evolution, kill notes and the death screen, the leaderboard, the server's HUD messages.</summary>
public class BattleHudTests
{
	[Fact]
	public void SkillPoints()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Operator("levelup 3");
			s.UntilShown("UIRoot/InGamePanel/point8", "points @\\S+ label=\"x 3\"");
			s.Do("click UIRoot/InGamePanel/point8/1 UpgradeAbility");
			// the point is spent, the skill's first pip shows, and the server took the new levels
			s.UntilShown("UIRoot/InGamePanel/point8", "points @\\S+ label=\"x 2\"[\\s\\S]*\n  1 @\\S+\n    1 @");
			Assert.Contains("SET_SKILL_LEVELS_REQ", s.ServerOutput);
			Assert.DoesNotContain("skill levels refused", s.ServerOutput);
		}
	}

	[Fact]
	public void EvolveTheTank()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Operator("levelup 14");
			string offer = s.UntilShown("UIRoot/InGamePanel/upTank", "name @\\S+ label=\"Sniper\"");
			Assert.Contains("label=\"Twin\"", offer);
			s.Do("click UIRoot/InGamePanel/upTank/0 UpgradeTank");
			// the new tank (Twin, two guns) arrives as a field update; the offer closes
			s.UntilShown("Global/crtPlay", "\n  Tank1 @\\S+[^\n]*\n(    .*\n)*      gun1 @");
			s.UntilShown("UIRoot/InGamePanel", "^(?![\\s\\S]*\n  upTank @)");
			Assert.Contains("EQUIPMENT_ENVOLVE_REQ", s.ServerOutput);
		}
	}

	[Fact]
	public void KillNotesAndTheDeathScreen()
	{
		// a best score of 150 saved by an earlier run
		using (var s = new Session(true, "en_US.UTF-8", "diepBest\t150\n"))
		{
			s.EnterBattle();
			s.Operator("kill");
			s.UntilShown("UIRoot/InGamePanel/killNote", "label=\"You killed Rookie\"");
			s.Operator("killed");
			string dead = s.UntilShown("UIRoot/KilledPanel", "m_LblKiller @\\S+ label=\"Hunter\"");
			Assert.Matches("m_LblScore @\\S+ label=\"200\"", dead);
			Assert.Matches("m_LblTime @\\S+ label=\"0:0:\\d+\"", dead);
			Assert.Matches("m_LblBest @\\S+ label=\"150\"", dead);
			Assert.Contains("\n  m_NewBest @", dead);
			// the revive button shows when the countdown ends and revives
			s.UntilShown("UIRoot/KilledPanel", "\n  m_BtnRevive @", 10);
			s.Do("click UIRoot/KilledPanel/m_BtnRevive");
			Assert.Contains("is not active", s.Do("show UIRoot/KilledPanel"));
			Assert.Contains("REVIVE_REQ", s.ServerOutput);
			s.Do("quit");
			string prefs = Path.Combine(s.DataPath, "PlayerPrefs.txt");
			for (int i = 0; i < 50 && !File.ReadAllText(prefs).Contains("diepBest\t200"); i++) System.Threading.Thread.Sleep(100);
			Assert.Contains("diepBest\t200", File.ReadAllText(prefs));
		}
	}

	[Fact]
	public void LeaderboardAndKing()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			// while I lead, my own minimap marker gives way to the king's
			Assert.DoesNotContain("mymini @", s.Do("show UIRoot/InGamePanel/mini"));
			s.Operator("killed");
			string board = s.UntilShown("UIRoot/InGamePanel", "scoreBoard @\\S+\n    0 @\\S+\n      name @\\S+ label=\"0.2k - Rookie\"");
			Assert.Contains("mymini @", board);
			// the king's anchor stands where the server says the leader is
			s.Operator("status");
			s.Do("wait 0.5");
			Match at = Regex.Match(s.ServerOutput, "player \\d+ Rookie .* at \\((-?[\\d.]+),(-?[\\d.]+)\\)");
			Assert.True(at.Success, s.ServerOutput);
			Match king = Regex.Match(s.Do("show kingPos"), "kingPos @\\((-?[\\d.]+),(-?[\\d.]+),");
			// the leader keeps moving between the server's answer and the screen print
			Assert.InRange(double.Parse(king.Groups[1].Value), double.Parse(at.Groups[1].Value) - 1, double.Parse(at.Groups[1].Value) + 1);
			Assert.InRange(double.Parse(king.Groups[2].Value), double.Parse(at.Groups[2].Value) - 1, double.Parse(at.Groups[2].Value) + 1);
		}
	}

	[Fact]
	public void FloatingNumbersProgressBarAlertsConfirmAndPopups()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Operator("float");
			string hud = s.UntilShown("UIRoot/InGamePanel/m_HudParent", "hud=\"50\"");
			Assert.Contains("hud=\"20\"", hud);
			s.Operator("progress 3000 Repairing");
			string bar = s.UntilShown("UIRoot/InGamePanel/m_ProcessBar", "readWhat @\\S+ label=\"Repairing\"");
			Assert.Matches("slider=0\\.\\d", bar);
			s.Operator("progressstop");
			s.UntilShown("UIRoot/InGamePanel/m_ProcessBar", "^(?![\\s\\S]*slider=)");
			foreach (string cmd in new[] { "alert Gate opens", "confirm Really leave?", "popup Not now" })
			{
				s.Operator(cmd);
				s.UntilShown("UIRoot/TPopPanel", "m_LblDesc @\\S+ label=\"" + Regex.Escape(cmd.Substring(cmd.IndexOf(' ') + 1)) + "\"");
			}
		}
	}
}
