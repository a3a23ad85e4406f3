using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The battle's end (end panel, double reward, back to the main menu) and a news item's replay.</summary>
public class EndAndReplayTests
{
	static string Label(string screen, string name)
	{
		Match m = Regex.Match(screen, "\n\\s*" + name + " @\\S+ label=\"([^\"]*)\"");
		Assert.True(m.Success, name + " not on screen:\n" + screen);
		return m.Groups[1].Value;
	}

	static float[] XY(Match m)
	{
		return new[] { float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture) };
	}

	/// <summary>The tank (a root-level player object under Global, named by its id) the camera sits over.</summary>
	static string Followed(string screen)
	{
		float[] cam = XY(Regex.Match(screen, "\n(Main Camera) @\\((-?[0-9.]+),(-?[0-9.]+),"));
		string nearest = null;
		float best = 1;
		// The nearest tank, as two tanks may pass close to each other.
		foreach (Match m in Regex.Matches(screen, "\n  (\\d{4}) @\\((-?[0-9.]+),(-?[0-9.]+),"))
		{
			float[] tank = XY(m);
			float d = System.Math.Max(System.Math.Abs(tank[0] - cam[0]), System.Math.Abs(tank[1] - cam[1]));
			if (d < best) { best = d; nearest = m.Groups[1].Value; }
		}
		Assert.True(nearest != null, "the camera follows no tank:\n" + screen);
		return nearest;
	}

	[Fact]
	public void BattleEnd()
	{
		using (var s = new Session())
		{
			string name = Label(s.LogIn(), "name");
			s.EnterBattle();
			s.Operator("end");
			string panel = s.UntilShown("UIRoot/TGameEndPanel", "m_LblPointers @\\S+ label=\"\\S");
			Assert.Matches("^\\d+( \\d+)+$", Label(panel, "m_LblExp"));
			Assert.Contains(name + " Lv1 0/0/0 ", Label(panel, "m_LblPointers"));
			int[] income = Label(panel, "m_LblIncome").Split(' ').Select(int.Parse).ToArray();

			s.Do("click UIRoot/TGameEndPanel/double Double");
			panel = s.UntilShown("UIRoot/TGameEndPanel", "num @\\S+ label=\"" + income.Sum() * 2 + "\"");
			for (int i = 0; i < income.Length; i++)
				Assert.Equal((income[i] * 2).ToString(), Label(panel, "n" + i));
			Assert.Contains("BATTLEFIELD_REWARD_DOUBLE_REQ", s.ServerOutput);

			s.Do("click UIRoot/TGameEndPanel/m_BtnBack");
			string screen = s.UntilShown(null, "scene loginScene\n[\\s\\S]*\n  MainMenu @");
			Assert.DoesNotContain("TGameEndPanel", screen);
			Assert.DoesNotContain("InGamePanel", screen);
		}
	}

	/// <summary>Back to the main menu while the reward ring still fills; the next pick lists the summoner skills once
	/// and sends the default skill again.</summary>
	[Fact]
	public void BattleEndLeftWhileTheRingFillsThenPickAgain()
	{
		using (var s = new Session())
		{
			s.EnterBattle();
			s.Operator("end");
			s.UntilShown("UIRoot/TGameEndPanel", "m_LblPointers @\\S+ label=\"\\S");
			s.Do("click UIRoot/TGameEndPanel/double Double");
			s.UntilShown("UIRoot/TGameEndPanel", "n0 @\\S+ label=\"\\d");
			s.Do("click UIRoot/TGameEndPanel/m_BtnBack");
			s.UntilShown(null, "scene loginScene\n[\\s\\S]*\n  MainMenu @");
			s.Do("click UIRoot/MainMenu Send_Diep_Msg");
			s.UntilShown("UIRoot/TSelectHeroPanel", "\n\\s*0 @\\S+ sprite=Tank0");
			s.Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/heads/0");
			s.Do("click UIRoot/TSelectHeroPanel/m_btnSelectHero");
			string skills = s.UntilShown("UIRoot/TSelectHeroPanel/heroZone/scroll/skills", "\n\\s*1 @");
			Assert.Single(Regex.Matches(skills, "\n\\s*0 @"));
			s.Do("wait 1");
			// Each pick: decide, the first skill picked by default, the second skill clicked (the first pick only).
			Assert.Equal(5, Regex.Matches(s.ServerOutput, "SELECT_HERO_REQ").Count);
			Assert.DoesNotContain("tween failed", s.PlayerOutput);
		}
	}

	[Fact]
	public void Replay()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu/mmnews/0 playNewsReplay");
			s.UntilShown(null, "scene cryAbyssScene\n[\\s\\S]*\n  InGamePanel @[\\s\\S]*\n  ReplayPanel @");
			Assert.Matches("HTTP GET /gameserver/replay\\?replayName=\\S+_0 -> 200", s.ServerOutput);

			// Pause freezes the recording (the icon then offers play); play resumes it.
			s.Do("click UIRoot/ReplayPanel/play PlayOrPause");
			Assert.Contains("play @(0,0,0) sprite=play", s.Do("show UIRoot/ReplayPanel"));
			string frozen = s.Do("show MonsterParnet");
			s.Do("wait 1");
			Assert.Equal(frozen, s.Do("show MonsterParnet"));
			s.Do("click UIRoot/ReplayPanel/play PlayOrPause");
			s.Do("click UIRoot/ReplayPanel/speed SpeedUP");
			string replayPanel = s.Do("show UIRoot/ReplayPanel");
			Assert.Contains("play @(0,0,0) sprite=pause", replayPanel);
			Assert.Contains("speed @(0,0,0) sprite=2", replayPanel);

			// The camera cuts to one tank, then to the next.
			s.Do("click UIRoot/ReplayPanel/cut Cut");
			string first = Followed(s.Do("show"));
			s.Do("click UIRoot/ReplayPanel/cut Cut");
			Assert.NotEqual(first, Followed(s.Do("show")));

			s.Do("click UIRoot/ReplayPanel/exit Exit");
			string screen = s.UntilShown(null, "scene loginScene\n[\\s\\S]*\n  MainMenu @");
			Assert.DoesNotContain("ReplayPanel", screen);
		}
	}

	/// <summary>A chunk that does not end with the battle close fetches the next one 30 s (of replay time) later;
	/// the close record ends the recording with its end panel and no further request.</summary>
	[Fact]
	public void ReplayFetchesTheNextChunkUntilTheBattleClose()
	{
		using (var s = new Session())
		{
			s.LogIn();
			s.Do("click UIRoot/MainMenu/mmnews/0 playNewsReplay");
			s.UntilShown("UIRoot/ReplayPanel", "speed");
			for (int i = 0; i < 3; i++) s.Do("click UIRoot/ReplayPanel/speed SpeedUP");
			s.UntilShown("UIRoot/TGameEndPanel", "m_LblIncome @\\S+ label=\"50\"", 20);
			Assert.Matches("replayName=\\S+_1 -> 200", s.ServerOutput);
			Assert.DoesNotMatch("replayName=\\S+_2 ", s.ServerOutput);
		}
	}
}
