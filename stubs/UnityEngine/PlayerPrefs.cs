// Stand-in for the Unity engine (see README): PlayerPrefs, kept in the file PlayerPrefs.txt under persistentDataPath (written on Save and on quit).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// One "key<TAB>value" a line, with \\ \t \n \r escaped.
		static Dictionary<string, string> Values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return s_values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		/// <summary>
		/// A string that parses as an int is read back here; Unity keeps types apart and gives the
		/// default on a type mismatch.
		/// </summary>
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

		public static void Save()
		{
			if (s_values == null) return;
			var sb = new StringBuilder();
			foreach (var kv in s_values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
