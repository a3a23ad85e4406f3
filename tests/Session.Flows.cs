using System;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The flows the tests share: log in to the main menu, and go from there into a Diep battle.</summary>
public sealed partial class Session
{
	bool m_loggedIn;

	/// <summary>Runs frames, showing PATH each half second, until what it shows matches the pattern; returns that screen.</summary>
	public string UntilShown(string path, string pattern, int seconds = 30)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (true)
		{
			string screen = Do(path == null ? "show" : "show " + path);
			if (Regex.IsMatch(screen, pattern)) return screen;
			Assert.True(DateTime.Now < end, "timed out waiting for /" + pattern + "/ in show " + path + "\n--- screen ---\n" + screen
				+ "\n--- player ---\n" + PlayerOutput + "\n--- server ---\n" + ServerOutput);
			Do("wait 0.5");
		}
	}

	/// <summary>Fresh start to the main menu: runs frames until the main menu shows the summoner's name.</summary>
	public string LogIn()
	{
		string menu = UntilShown("UIRoot/MainMenu", "summoner @.*\n\\s*name @\\S+ label=\"[^\"]+\"");
		m_loggedIn = true;
		return menu;
	}

	/// <summary>From the main menu (logging in first if needed): sign up for Diep, pick the first hero, decide, pick the
	/// second summoner skill, and run frames until the map scene is loaded with the in-game panel shown. Returns that screen.</summary>
	public string EnterBattle()
	{
		if (!m_loggedIn) LogIn();
		Do("click UIRoot/MainMenu Send_Diep_Msg");
		UntilShown("UIRoot/TSelectHeroPanel", "\n\\s*0 @\\S+ sprite=Tank0");
		Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/heads/0");
		Do("click UIRoot/TSelectHeroPanel/m_btnSelectHero");
		UntilShown("UIRoot/TSelectHeroPanel/heroZone/scroll/skills", "\n\\s*1 @");
		Do("click UIRoot/TSelectHeroPanel/heroZone/scroll/skills/1");
		return UntilShown(null, "scene cryAbyssScene\n[\\s\\S]*\n  InGamePanel @");
	}
}
