// Stand-in for the I2 Localization plug-in (see README): LocalizationManager, the current language and the term look-up,
// reading the project's terms from Assets/Resources/Localization/Terms.tsv (UTF-8; header "Term<TAB>English<TAB>...", one term a line).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static string[] s_languages;
		static Dictionary<string, string[]> s_terms;
		static string s_current;

		public static string CurrentLanguage
		{
			get { Load(); return s_current; }
			set { Load(); if (Array.IndexOf(s_languages, value) > 0) s_current = value; }
		}

		// As in I2, a term missing from the data (or a language column it lacks) translates to null.
		public static string GetTranslation(string Term)
		{
			Load();
			string[] row;
			int col = Array.IndexOf(s_languages, s_current);
			if (Term == null || !s_terms.TryGetValue(Term, out row) || col < 1 || col >= row.Length) return null;
			return row[col];
		}

		public static string GetTermTranslation(string Term) { return GetTranslation(Term); }

		static void Load()
		{
			if (s_terms != null) return;
			s_terms = new Dictionary<string, string[]>();
			s_languages = new[] { "Term", "English" };
			TextAsset data = Resources.Load<TextAsset>("Localization/Terms");
			if (data == null) Debug.LogError("I2 Localization: Localization/Terms not found");
			else
			{
				string[] lines = data.text.Replace("\r", "").Split('\n');
				if (lines[0].Length > 0) s_languages = lines[0].Split('\t');
				for (int i = 1; i < lines.Length; i++)
				{
					string[] row = lines[i].Split('\t');
					if (row[0].Length > 0) s_terms[row[0]] = row;
				}
			}
			s_current = s_languages.Length > 1 ? s_languages[1] : null;
		}
	}
}
