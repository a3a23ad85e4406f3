// The terms class I2 Localization generates into a project: one property per term the code reads,
// each looked up through LocalizationManager (texts in Assets/Resources/Localization/Terms.tsv).
namespace I2.Loc
{
	/// <summary>
	/// Nothing is cached here: every read calls GetTranslation again, so the text follows whatever
	/// language LocalizationManager holds at that moment, and a value read earlier keeps its old
	/// language until it is read again.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// Only the quoted string picks the term; the property name just repeats it, so renaming a
		/// term in the terms file means changing the literal too.
		/// </summary>
		public static string AUTOFIRE { get { return LocalizationManager.GetTranslation("AUTOFIRE"); } }
		public static string AUTOSPIN { get { return LocalizationManager.GetTranslation("AUTOSPIN"); } }
		public static string DOUBLEXP { get { return LocalizationManager.GetTranslation("DOUBLEXP"); } }
		public static string GOTBOOST { get { return LocalizationManager.GetTranslation("GOTBOOST"); } }
		public static string LV15BOOST { get { return LocalizationManager.GetTranslation("LV15BOOST"); } }
		public static string NOMONEY { get { return LocalizationManager.GetTranslation("NOMONEY"); } }
		public static string NONAME { get { return LocalizationManager.GetTranslation("NONAME"); } }
		public static string RECONNECTFAIL { get { return LocalizationManager.GetTranslation("RECONNECTFAIL"); } }
		public static string RECONNECTING { get { return LocalizationManager.GetTranslation("RECONNECTING"); } }
		public static string TEAMHUD { get { return LocalizationManager.GetTranslation("TEAMHUD"); } }
		public static string YOUKILL { get { return LocalizationManager.GetTranslation("YOUKILL"); } }
	}
}
