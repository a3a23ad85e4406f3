// The player, the example that does Unity's part: the `show` print, the screen as text, and the
// path lookup the commands share.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

static class ScreenPrint
{
	const int MaxChildren = 50;

	/// <summary>The object at PATH ("UIRoot/MainMenu/m_BtnStore"): a root by name, then children by name,
	/// preferring active ones. It looks only at what exists: it never creates placeholders.</summary>
	public static GameObject Find(string path)
	{
		string[] names = path.Trim('/').Split('/');
		GameObject found = null;
		foreach (GameObject root in PlayerHost.RootObjects())
			if (root.name == names[0] && (found == null || !found.activeInHierarchy)) found = root;
		for (int i = 1; i < names.Length && found != null; i++)
		{
			Transform parent = found.transform;
			found = null;
			for (int c = 0; c < parent.childCount; c++)
			{
				GameObject child = parent.GetChild(c).gameObject;
				if (child.name == names[i] && (found == null || !found.activeInHierarchy)) found = child;
			}
		}
		return found;
	}

	/// <summary>The active objects under PATH (all roots when none), indented, each with its position,
	/// label text, sprite name, slider value and HUD texts.</summary>
	public static void Show(string path)
	{
		var sb = new StringBuilder();
		if (path == null)
		{
			sb.Append("scene ").Append(PlayerHost.CurrentScene).Append('\n');
			foreach (GameObject root in PlayerHost.RootObjects())
				if (root.activeInHierarchy) Print(root, 0, sb);
		}
		else
		{
			GameObject go = Find(path);
			if (go == null) sb.Append("no object at ").Append(path).Append('\n');
			else if (!go.activeInHierarchy) sb.Append(path).Append(" is not active\n");
			else Print(go, 0, sb);
		}
		Console.Write(sb.ToString());
	}

	static void Print(GameObject go, int depth, StringBuilder sb)
	{
		sb.Append(' ', depth * 2).Append(go.name).Append(" @").Append(V(go.transform.position));
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel) sb.Append(" label=\"").Append(Text(((UILabel)c).text)).Append('"');
			else if (c is UISprite)
			{
				sb.Append(" sprite=").Append(((UISprite)c).spriteName);
				// a bar's length: the width when set away from the default 100
				if (((UISprite)c).width != 100) sb.Append(" w=").Append(((UISprite)c).width);
			}
			else if (c is UISlider) sb.Append(" slider=").Append(F(((UISlider)c).value));
			else if (c is HUDText)
				foreach (var entry in ((HUDText)c).entries) sb.Append(" hud=\"").Append(Text(entry.text)).Append('"');
			else if (c is Camera && ((Camera)c).orthographic) sb.Append(" zoom=").Append(F(((Camera)c).orthographicSize));
		}
		// a world object's size: its scale when not 1
		if (go.GetComponents<UIWidget>().Length == 0 && go.transform.localScale != Vector3.one) sb.Append(" scale=").Append(V(go.transform.localScale));
		sb.Append('\n');
		int shown = 0;
		for (int i = 0; i < go.transform.childCount; i++)
		{
			GameObject child = go.transform.GetChild(i).gameObject;
			if (!child.activeSelf) continue;
			// Long runs (the map's tiles) are cut short.
			if (++shown > MaxChildren) { sb.Append(' ', depth * 2 + 2).Append("... ").Append(go.transform.childCount - i).Append(" more\n"); break; }
			Print(child, depth + 1, sb);
		}
	}

	/// <summary>A text on one line: line breaks are shown as \n.</summary>
	static string Text(string s) { return s == null ? "" : s.Replace("\n", "\\n"); }

	static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }

	static string V(Vector3 v) { return "(" + F(v.x) + "," + F(v.y) + "," + F(v.z) + ")"; }
}
