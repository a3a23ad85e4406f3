using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 13 to 17: in a Diep battle, move, aim and fire, cast with the indicator, see the others, score/EXP/level/zoom.</summary>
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
			s.Do("wait 0.5");
			float x1 = X(s.Do("show Global/crtPlay"), "crtPlay");
			s.Do("wait 1");
			float x2 = X(s.Do("show Global/crtPlay"), "crtPlay");
			Assert.True(x1 > x0 + 2, "the tank moved right: " + x0 + " -> " + x1);
			Assert.Equal(x1, x2, 1);
			Assert.Contains("0x00000022 MOVETRACE_REQ", s.ServerOutput);
			Assert.Contains("STOP_MOVETRACE_REQ", s.ServerOutput);
			Assert.Contains("SET_POSITION_REQ", s.ServerOutput);
		}
	}
}
