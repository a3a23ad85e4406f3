/*
 * Runs the game server and the player as mono processes from the repository root. Each process
 * writes its standard output and error into its own string builder, which tests read under a lock.
 * Both share one temporary data directory per session through UNITY_PERSISTENT_DATA_PATH. Commands
 * go in on standard input, and Do returns only what the player printed after its command was sent,
 * up to that command's done marker. Each session's server uses ports 25365 and 8080, so tests run
 * one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run as a user makes it: the stand-in game server and a fresh player process, each fed with
/// commands on its standard input; their output is kept for the test to read.
/// </summary>
public sealed partial class Session : IDisposable
{
	/// <summary>
	/// Found by walking up from the test binaries' directory to the first directory that holds
	/// Game.sln; executables and data files are resolved from there.
	/// </summary>
	public static readonly string Root = FindRoot();
	readonly Process m_server, m_player;
	readonly StringBuilder m_serverOut = new StringBuilder(), m_playerOut = new StringBuilder();
	/// <summary>
	/// A new directory for each session, so saved prefs and files from one run do not reach the
	/// next.
	/// </summary>
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "tankgame-" + Guid.NewGuid().ToString("N"));

	public Session(string playerArgs = "", bool server = true)
	{
		Directory.CreateDirectory(DataPath);
		if (server)
		{
			m_server = Start("stubs/GameServer/bin/Debug/GameServer.exe", "25365 8080 -", m_serverOut);
			// The server must print listening within 20 s before the player is started.
			WaitFor(m_serverOut, "listening", 20);
		}
		m_player = Start("player/bin/Debug/Player.exe", playerArgs, m_playerOut);
	}

	static string FindRoot()
	{
		string dir = AppDomain.CurrentDomain.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
		return dir;
	}

	Process Start(string exe, string args, StringBuilder output)
	{
		var info = new ProcessStartInfo("mono", Path.Combine(Root, exe) + " " + args)
		{
			WorkingDirectory = Root, UseShellExecute = false,
			RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
		};
		// MONO_IOMAP=all makes Mono resolve file paths case-insensitively and with either slash.
		info.EnvironmentVariables["MONO_IOMAP"] = "all";
		info.EnvironmentVariables["UNITY_PERSISTENT_DATA_PATH"] = DataPath;
		var p = Process.Start(info);
		// Output and error go to the same builder; the lock is needed because these handlers run
		// on other threads while the test reads.
		DataReceivedEventHandler keep = (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
		p.OutputDataReceived += keep;
		p.ErrorDataReceived += keep;
		p.BeginOutputReadLine();
		p.BeginErrorReadLine();
		return p;
	}

	public string PlayerOutput { get { lock (m_playerOut) return m_playerOut.ToString(); } }
	public string ServerOutput { get { lock (m_serverOut) return m_serverOut.ToString(); } }

	/// <summary>Types a command into the player and returns what it printed for it.</summary>
	public string Do(string command, int seconds = 30)
	{
		int from;
		// The length before the command marks where its own output starts, so a done marker left
		// by an earlier identical command is not matched.
		lock (m_playerOut) from = m_playerOut.Length;
		m_player.StandardInput.WriteLine(command);
		m_player.StandardInput.Flush();
		WaitFor(m_playerOut, "> done: " + command, seconds, from);
		lock (m_playerOut) return m_playerOut.ToString(from, m_playerOut.Length - from);
	}

	/// <summary>Types an operator command into the server's console.</summary>
	public void Operator(string command)
	{
		m_server.StandardInput.WriteLine(command);
		m_server.StandardInput.Flush();
	}

	/// <summary>Runs the player's frames until its output holds the text.</summary>
	public void Until(string text, int seconds = 30)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (!PlayerOutput.Contains(text))
		{
			Assert.True(DateTime.Now < end, "timed out waiting for \"" + text + "\"\n--- player ---\n" + PlayerOutput + "\n--- server ---\n" + ServerOutput);
			Do("wait 0.5");
		}
	}

	void WaitFor(StringBuilder output, string text, int seconds, int from = 0)
	{
		var end = DateTime.Now.AddSeconds(seconds);
		while (true)
		{
			// Only the text from position from onward is searched.
			lock (output) if (output.ToString(from, output.Length - from).Contains(text)) return;
			Assert.True(DateTime.Now < end, "timed out waiting for \"" + text + "\"\n--- player ---\n" + PlayerOutput + "\n--- server ---\n" + ServerOutput);
			Thread.Sleep(50);
		}
	}

	public void Dispose()
	{
		foreach (var p in new[] { m_player, m_server })
		{
			if (p == null) continue;
			// Each process is asked to quit, has its input closed, and is killed if still running
			// after 3 s. Errors are swallowed, so disposal goes on to the next process and then to
			// the directory.
			try { if (!p.HasExited) { p.StandardInput.WriteLine("quit"); p.StandardInput.Close(); if (!p.WaitForExit(3000)) p.Kill(); } } catch (Exception) { }
		}
		try { Directory.Delete(DataPath, true); } catch (Exception) { }
	}
}
