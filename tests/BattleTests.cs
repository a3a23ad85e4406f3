using System.Text.RegularExpressions;
using Xunit;

/// <summary>In a Diep battle, move, aim and fire, cast with the indicator, see the others, score/EXP/level/zoom.</summary>
public class BattleTests
{
	static float X(string screen, string name)
	{
		Match m = Regex.Match(screen, "(^|\n)\\s*" + name + " @\\((-?[0-9.]+),");
		Assert.True(m.Success, name + " not on screen:\n" + screen);
		return float.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static int Count(string text, string what) { return Regex.Matches(text, Regex.Escape(what)).Count; }

	[Fact]
	public void Move()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			float x0 = X(s.Do("show Global/crtPlay"), "crtPlay");
			s.Do("stick left 1 0");
			s.Do("wait 1");
			s.Do("stick left off");
			s.Do("wait 2");
			float x1 = X(s.Do("show Global/crtPlay"), "crtPlay");
			s.Do("wait 1");
			float x2 = X(s.Do("show Global/crtPlay"), "crtPlay");
			Assert.True(x1 > x0 + 2, "the tank moved right: " + x0 + " -> " + x1);
			Assert.True(System.Math.Abs(x1 - x2) < 0.05, "the tank stopped: " + x1 + " -> " + x2);
			Assert.Contains("0x00000022 MOVETRACE_REQ", s.ServerOutput);
			Assert.Contains("STOP_MOVETRACE_REQ", s.ServerOutput);
			Assert.Contains("SET_POSITION_REQ", s.ServerOutput);
		}
	}

	[Fact]
	public void AimAndFire()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Do("stick right 0 1");
			s.Do("wait 1.2");
			s.Do("stick right off");
			string screen = s.Do("show BulletParent");
			s.Do("wait 0.5");
			// shots at most at the attack rate (3 a second: 333 ms apart), each broadcast back and flying as a bullet
			var shots = Regex.Matches(s.ServerOutput, @"(\d\d):(\d\d)\.(\d\d\d) <- \S+ 0x00000046 GROUND_SKILL_REQ");
			Assert.InRange(shots.Count, 3, 5);
			for (int i = 1; i < shots.Count; i++)
				Assert.True(Ms(shots[i]) - Ms(shots[i - 1]) > 280, "shots too close:\n" + s.ServerOutput);
			Assert.Equal(shots.Count, Count(s.ServerOutput, "GROUND_SKILL_BROADCAST_REQ"));
			Assert.Matches("\n  \\d+ @", screen);
			// the auto button: auto-fire shoots with the stick released, auto-spin turns the gun, a third press stops both
			Assert.Contains("label=\"Auto fire\"", s.Do("click UIRoot/InGamePanel/auto AutoFire") + s.Do("show UIRoot/InGamePanel/auto"));
			s.Do("wait 1");
			int autoShots = Count(s.ServerOutput, "GROUND_SKILL_REQ") - shots.Count;
			Assert.InRange(autoShots, 2, 4);
			int turns = Count(s.ServerOutput, "DIRECTION_REQ");
			Assert.Contains("label=\"Auto spin\"", s.Do("click UIRoot/InGamePanel/auto AutoFire") + s.Do("show UIRoot/InGamePanel/auto"));
			s.Do("wait 1");
			Assert.True(Count(s.ServerOutput, "DIRECTION_REQ") >= turns + 3, "the gun turns:\n" + s.ServerOutput);
			s.Do("click UIRoot/InGamePanel/auto AutoFire");
			s.Do("wait 0.5");
			int all = Count(s.ServerOutput, "GROUND_SKILL_REQ");
			s.Do("wait 1");
			Assert.Equal(all, Count(s.ServerOutput, "GROUND_SKILL_REQ"));
		}
	}

	static int Ms(Match m)
	{
		return (int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value)) * 1000 + int.Parse(m.Groups[3].Value);
	}

	[Fact]
	public void CastASkillWithItsIndicator()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			// the attack button opens the shot's line indicator (as long and wide as its range), following the tank
			s.Do("click Global/m_ActiveSkillAgent DoCommonAttack");
			s.Do("wait 0.4");
			Assert.Matches("\n  GroundArrowEffect @\\S+ scale=\\(15,1,15\\)", s.Do("show Global"));
			Assert.DoesNotContain("GROUND_SKILL_REQ", s.ServerOutput);
			// press, drag, release: the shot goes out and the indicator closes
			s.Do("mouse 700 300 0");
			s.Do("wait 0.2");
			s.Do("mouse 800 400 0");
			s.Do("wait 0.2");
			s.Do("mouse 800 400 -1");
			s.Do("wait 0.5");
			Assert.Equal(1, Count(s.ServerOutput, "GROUND_SKILL_REQ"));
			Assert.DoesNotContain("scale=", s.Do("show Global/GroundArrowEffect"));
			// an area attack (the server makes skill 5 the hero's): its circle opens and the release casts it
			s.Operator("attack");
			s.Do("wait 0.5");
			s.Do("click Global/m_ActiveSkillAgent DoCommonAttack");
			s.Do("wait 0.4");
			Assert.Matches("\n  GroundEffect @\\S+ scale=\\(16,1,16\\)", s.Do("show Global"));
			s.Do("mouse 700 300 0");
			s.Do("wait 0.2");
			s.Do("mouse 700 300 -1");
			s.Do("wait 0.5");
			Assert.Equal(2, Count(s.ServerOutput, "GROUND_SKILL_REQ"));
			// refused while dead: the tip shows over the tank
			s.Operator("killed");
			s.UntilShown("UIRoot/KilledPanel", "KilledPanel @");
			s.Do("click Global/m_ActiveSkillAgent DoCommonAttack");
			Assert.Contains("hud=\"死亡,无法释放技能\"", s.Do("show UITipManager"));
			s.Do("wait 0.5");
			Assert.Equal(2, Count(s.ServerOutput, "GROUND_SKILL_REQ"));
		}
	}

	[Fact]
	public void SeeTheOthers()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			// the two other players of the battle have their HUDs
			s.UntilShown("UIRoot/InGamePanel/m_HudParent", "\n  2heroHUD @[\\s\\S]*\n  3heroHUD @");
			// a newcomer beside the tank: its model, name, flag and full HP bar
			s.Operator("join");
			string hud = s.UntilShown("UIRoot/InGamePanel/m_HudParent/4heroHUD", "m_hpBar");
			Assert.Matches("m_heroName @\\S+ label=\"\\w+\"", hud);
			Assert.Contains("flag @", hud);
			Assert.Contains("m_hpBar @", hud);
			Assert.Contains(" w=112", hud);
			string world = s.Do("show Global");
			float me = X(world, "crtPlay"), other = X(world, "0004");
			// shot at: the hit effect plays and the HP field update shortens its bar
			s.Do(other > me ? "stick right 1 0" : "stick right -1 0");
			s.Do("wait 0.2");
			s.Do("stick right off");
			hud = s.UntilShown("UIRoot/InGamePanel/m_HudParent/4heroHUD", "m_hpBar @\\S+ sprite=\\S* w=(?!112)\\d+");
			Assert.Contains("TARGETEFFECTSUMMONED", s.Do("show Global"));
			// killed (dead field): its HUD goes; gone from the battle: its model and HUD go
			s.Operator("kill");
			s.UntilShown("UIRoot/InGamePanel/m_HudParent", "^m_HudParent @[^\\n]*\\n(?![\\s\\S]*2heroHUD)");
			s.Operator("leave");
			s.UntilShown("UIRoot/InGamePanel/m_HudParent", "^m_HudParent @[^\\n]*\\n(?![\\s\\S]*4heroHUD)");
			Assert.DoesNotContain("\n  0004 @", s.Do("show Global"));
		}
	}

	[Fact]
	public void ScoreExpLevelAndZoom()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.UntilShown("UIRoot/InGamePanel/expshell", "exp @\\S+ sprite=\\S* w=20\\n\\s+level @\\S+ label=\"1\"");
			Assert.Contains("zoom=5.4\n", s.Do("show Main Camera"));
			// a kill: score 200 and EXP
			s.Operator("kill");
			string hud = s.UntilShown("UIRoot/InGamePanel/scoreshell", "value @\\S+ label=\"200\"");
			Assert.Contains(" w=51", hud);
			string exp = s.Do("show UIRoot/InGamePanel/expshell");
			Assert.Matches(" w=(?!20\\b)\\d+", exp);
			int level = int.Parse(Regex.Match(exp, "level @\\S+ label=\"(\\d+)\"").Groups[1].Value) + 3;
			// three levels up: the level label, a wider view and a bigger tank (both linear from level 1 to 45)
			s.Operator("levelup 3");
			s.UntilShown("UIRoot/InGamePanel/expshell", "level @\\S+ label=\"" + level + "\"");
			s.Do("wait 0.6");
			string zoom = (5.4 * (35 + 8.5 * (level - 1) / 44) / 35).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			string scale = (1 + (level - 1) / 44.0).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			Assert.Contains("zoom=" + zoom + "\n", s.Do("show Main Camera"));
			Assert.Matches("Tank0 @\\S+ scale=\\(" + scale + "," + scale + "," + scale + "\\)", s.Do("show Global/crtPlay"));
		}
	}
}
