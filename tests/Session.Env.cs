using System;
using System.IO;

public sealed partial class Session
{
	/// <summary>
	/// A session whose player runs with the system language LANG (e.g. "zh_CN.UTF-8") and, when prefs is given,
	/// starts with those saved PlayerPrefs ("key\tvalue" lines, the player's PlayerPrefs.txt); accounts, when given, is the
	/// server's accounts file (one kept by the test rather than the one every run shares).
	/// </summary>
	public Session(bool server, string lang, string prefs = null, string accounts = null)
	{
		Directory.CreateDirectory(DataPath);
		if (prefs != null) File.WriteAllText(Path.Combine(DataPath, "PlayerPrefs.txt"), prefs);
		if (server)
		{
			m_server = Start("stubs/GameServer/bin/Debug/GameServer.exe", accounts == null ? "" : "25365 8080 " + accounts, m_serverOut);
			WaitFor(m_serverOut, "listening", 20);
		}
		string lcAll = Environment.GetEnvironmentVariable("LC_ALL"), oldLang = Environment.GetEnvironmentVariable("LANG");
		Environment.SetEnvironmentVariable("LC_ALL", null);
		Environment.SetEnvironmentVariable("LANG", lang);
		try { m_player = Start("player/bin/Debug/Player.exe", "", m_playerOut); }
		finally
		{
			Environment.SetEnvironmentVariable("LC_ALL", lcAll);
			Environment.SetEnvironmentVariable("LANG", oldLang);
		}
	}
}
