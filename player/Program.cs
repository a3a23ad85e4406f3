// The player, the example that does Unity's part: start and options, the frame loop (25 frames a
// second in real time, since the network is real), and the commands read one a line from standard
// input, each run on the main thread between two frames.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using UnityEngine;

static class Program
{
	const int FrameMs = 40;
	static readonly Queue<string> s_lines = new Queue<string>();
	static bool s_inputEnded;

	static int Main(string[] args)
	{
		// The screen's texts are printed in UTF-8 whatever the system language (a Chinese one without its locale gives ASCII).
		Console.OutputEncoding = new System.Text.UTF8Encoding(false);
		string first = GameConfig.Scence_SplashScence;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--scene" && i + 1 < args.Length) first = args[++i];
			else if (args[i] == "--map" && i + 1 < args.Length) Scenes.EditorMap = args[++i];
			else
			{
				Console.Error.WriteLine("usage: Player.exe [--scene NAME|editor] [--map NAME]");
				return 2;
			}
		}
		Scenes.Register();
		new Thread(ReadInput) { IsBackground = true }.Start();
		PlayerHost.LoadFirstScene(first);

		var clock = Stopwatch.StartNew();
		long next = 0;
		string waiting = null;
		int waitFrames = 0;
		while (true)
		{
			try { PlayerHost.Step(); }
			catch (Exception e) { Console.WriteLine("player: frame error: " + e); }
			if (waiting != null && --waitFrames <= 0)
			{
				Done(waiting);
				waiting = null;
			}
			// One command a frame, so the frame after a click runs before the next command; a key press lets
			// the next command share its frame (a key held while the mouse clicks), waiting a moment for it to be typed.
			Stopwatch afterKey = null;
			while (waiting == null)
			{
				string line;
				lock (s_lines)
				{
					line = s_lines.Count > 0 ? s_lines.Dequeue() : null;
					if (line == null && s_inputEnded) line = "quit";
				}
				if (line == null && afterKey != null && afterKey.ElapsedMilliseconds < 500) { Thread.Sleep(5); continue; }
				if (line == null) break;
				if (line.Trim().Length == 0) continue;
				waitFrames = Run(line);
				if (waitFrames > 0) waiting = line;
				else Done(line);
				if (!line.TrimStart().StartsWith("key ")) break;
				afterKey = Stopwatch.StartNew();
			}
			next += FrameMs;
			long now = clock.ElapsedMilliseconds;
			if (next > now) Thread.Sleep((int)(next - now));
			else if (now - next > 10 * FrameMs) next = now;
		}
	}

	static void ReadInput()
	{
		string line;
		while ((line = Console.In.ReadLine()) != null)
			lock (s_lines) s_lines.Enqueue(line);
		lock (s_lines) s_inputEnded = true;
	}

	static void Done(string command)
	{
		Console.WriteLine("> done: " + command);
	}

	/// <summary>Runs one command; returns how many frames it still waits (for `wait`).</summary>
	static int Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Trim().Substring(w[0].Length).Trim();
		try
		{
			switch (w[0])
			{
				case "click":
					// A path may hold spaces ("Main Camera"); the last word is METHOD when the whole is no path.
					int last = rest.LastIndexOf(' ');
					if (last < 0 || ScreenPrint.Find(rest) != null) Click(rest, null);
					else Click(rest.Substring(0, last), rest.Substring(last + 1));
					return 0;
				case "type":
					TypeText(w[1], rest.Substring(w[1].Length).TrimStart(' '));
					return 0;
				case "stick":
					Stick(w[1], w[2] == "off" ? Vector2.zero : new Vector2(Num(w[2]), Num(w[3])));
					return 0;
				case "key":
					PlayerHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
					return 0;
				case "mouse":
					// mouse X Y BUTTON down ... mouse X Y BUTTON up: a drag, the button held in between.
					if (w.Length > 4 && w[4] == "up") PlayerHost.ReleaseMouse(Num(w[1]), Num(w[2]), int.Parse(w[3]));
					else PlayerHost.SetMouse(Num(w[1]), Num(w[2]), w.Length > 3 ? int.Parse(w[3]) : -1, w.Length > 4 && w[4] == "down");
					return 0;
				case "wait":
					return (int)Math.Round(Num(w[1]) * 1000 / FrameMs);
				case "show":
					ScreenPrint.Show(rest.Length > 0 ? rest : null);
					return 0;
				case "quit":
					PlayerHost.Quit();
					Done(line);
					Environment.Exit(0);
					return 0;
				default:
					Console.WriteLine("> unknown command: " + w[0] + " (click, type, stick, key, mouse, wait, show, quit)");
					return 0;
			}
		}
		catch (IndexOutOfRangeException)
		{
			Console.WriteLine("> missing argument: " + line);
		}
		catch (Exception e)
		{
			Console.WriteLine("> error: " + (e is TargetInvocationException ? e.InnerException : e));
		}
		return 0;
	}

	static float Num(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>The active object at PATH, or null after saying why it cannot be used.</summary>
	static GameObject Target(string path)
	{
		GameObject go = ScreenPrint.Find(path);
		if (go == null) Console.WriteLine("> refused: no object at " + path);
		else if (!go.activeInHierarchy) Console.WriteLine("> refused: " + path + " is not active");
		else return go;
		return null;
	}

	/// <summary>An NGUI click: the object's UIEventListener.onClick, its UIButton.onClick and any OnClick()
	/// of its own; given METHOD, the public method a prefab's button would call, on the nearest component
	/// up the path that has it, passing the clicked object (or its component of the parameter's type, or its name for a string parameter).</summary>
	static void Click(string path, string method)
	{
		GameObject go = Target(path);
		if (go == null) return;
		if (method != null)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				foreach (Component c in t.GetComponents<Component>())
					foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
					{
						ParameterInfo[] ps = m.GetParameters();
						if (m.Name != method || ps.Length > 1) continue;
						object[] args = new object[ps.Length];
						if (ps.Length == 1)
						{
							Type pt = ps[0].ParameterType;
							if (pt == typeof(GameObject)) args[0] = go;
							else if (typeof(Component).IsAssignableFrom(pt)) args[0] = go.GetComponent(pt);
							else if (pt == typeof(string)) args[0] = go.name;
							else continue;
						}
						m.Invoke(c, args);
						return;
					}
			Console.WriteLine("> refused: no component on " + path + " or above it has a public " + method + "()");
			return;
		}
		bool handled = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UIEventListener)
			{
				UIEventListener listener = (UIEventListener)c;
				if (listener.onClick != null) { listener.onClick(go); handled = true; }
			}
			else if (c is UIButton)
			{
				UIButton button = (UIButton)c;
				if (button.onClick != null && button.onClick.Count > 0) { EventDelegate.Execute(button.onClick); handled = true; }
			}
			else if (c is MonoBehaviour)
			{
				MethodInfo m = c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) { m.Invoke(c, null); handled = true; }
			}
		}
		if (!handled) Console.WriteLine("> nothing handles a click on " + path);
	}

	/// <summary>Types TEXT into the input at PATH: the text of its label (on it, else in its children).</summary>
	static void TypeText(string path, string text)
	{
		GameObject go = Target(path);
		if (go == null) return;
		UILabel label = go.GetComponentInChildren<UILabel>();
		if (label == null) { Console.WriteLine("> refused: no label at " + path); return; }
		label.text = text;
	}

	/// <summary>Holds the battle scene's left (move) or right (aim and fire) joystick at an axis; zero lets go.</summary>
	static void Stick(string side, Vector2 axis)
	{
		GameScenceInit scene = GameScenceInit.s_Instance;
		if (scene == null) { Console.WriteLine("> refused: no joysticks outside a battle"); return; }
		EasyJoystick stick = side == "left" ? scene.leftJoyStick : side == "right" ? scene.rightJoyStick : null;
		if (stick == null) { Console.WriteLine("> refused: stick left|right X Y, or stick left|right off"); return; }
		stick.HostSetAxis(axis);
	}
}
