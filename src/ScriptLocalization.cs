/*
 * Exposes each localization term the scripts use as a static string property whose name matches
 * its term key. Every getter calls LocalizationManager.GetTranslation on each read and keeps
 * nothing, so the text always follows the language that is current at the moment of the read.
 */
namespace I2.Loc
{
	/// <summary>
	/// One property per term the scripts use, each giving the term's text in the current language.
	/// </summary>
	public static class ScriptLocalization
	{
		/// <summary>
		/// A caller that stores a returned string keeps the old language's text after a language
		/// switch, so read the property again when the text is needed. When adding a term, keep the
		/// property name and the quoted key the same by hand, since the compiler does not check the
		/// key.
		/// </summary>
		public static string COMPOSER { get { return LocalizationManager.GetTranslation("COMPOSER"); } }
		public static string DEVELOPER { get { return LocalizationManager.GetTranslation("DEVELOPER"); } }
		public static string GAME_DESIGNER { get { return LocalizationManager.GetTranslation("GAME_DESIGNER"); } }
		public static string LANGUAGE_NAME { get { return LocalizationManager.GetTranslation("LANGUAGE_NAME"); } }
		public static string MUSIC_OFF { get { return LocalizationManager.GetTranslation("MUSIC_OFF"); } }
		public static string MUSIC_ON { get { return LocalizationManager.GetTranslation("MUSIC_ON"); } }
		public static string RESET_DONE { get { return LocalizationManager.GetTranslation("RESET_DONE"); } }
		public static string RESET_INFO { get { return LocalizationManager.GetTranslation("RESET_INFO"); } }
		public static string RESET_INFO_SINGULAR { get { return LocalizationManager.GetTranslation("RESET_INFO_SINGULAR"); } }
		public static string SOUND_OFF { get { return LocalizationManager.GetTranslation("SOUND_OFF"); } }
		public static string SOUND_ON { get { return LocalizationManager.GetTranslation("SOUND_ON"); } }
		public static string TUTORIAL_DRAGGED_PIECE { get { return LocalizationManager.GetTranslation("TUTORIAL_DRAGGED_PIECE"); } }
		public static string TUTORIAL_FINDING_GLOWING_GREEN { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_GLOWING_GREEN"); } }
		public static string TUTORIAL_FINDING_GLOWING_RED { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_GLOWING_RED"); } }
		public static string TUTORIAL_FINDING_GLOWING_YELLOW { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_GLOWING_YELLOW"); } }
		public static string TUTORIAL_FINDING_OTHER_GLOWING_GREEN { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_OTHER_GLOWING_GREEN"); } }
		public static string TUTORIAL_FINDING_OTHER_GLOWING_RED { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_OTHER_GLOWING_RED"); } }
		public static string TUTORIAL_FINDING_OTHER_GLOWING_YELLOW { get { return LocalizationManager.GetTranslation("TUTORIAL_FINDING_OTHER_GLOWING_YELLOW"); } }
		public static string TUTORIAL_GOOD { get { return LocalizationManager.GetTranslation("TUTORIAL_GOOD"); } }
		/// <summary>
		/// Step_00_Hello.BeforeActive reads this and passes it to the tutorial system's
		/// SetTextMessage.
		/// </summary>
		public static string TUTORIAL_HELLO { get { return LocalizationManager.GetTranslation("TUTORIAL_HELLO"); } }
		public static string TUTORIAL_SLIDE_DOWN_TO_UP { get { return LocalizationManager.GetTranslation("TUTORIAL_SLIDE_DOWN_TO_UP"); } }
		/// <summary>
		/// Step_01 shows this text while only the rightward swipe is unlocked. The next two lines
		/// are shown the same way by Step_02 for leftward swipes and by Step_03 for downward
		/// swipes.
		/// </summary>
		public static string TUTORIAL_SLIDE_LEFT_TO_RIGHT { get { return LocalizationManager.GetTranslation("TUTORIAL_SLIDE_LEFT_TO_RIGHT"); } }
		public static string TUTORIAL_SLIDE_RIGHT_TO_LEFT { get { return LocalizationManager.GetTranslation("TUTORIAL_SLIDE_RIGHT_TO_LEFT"); } }
		public static string TUTORIAL_SLIDE_UP_TO_DOWN { get { return LocalizationManager.GetTranslation("TUTORIAL_SLIDE_UP_TO_DOWN"); } }
	}
}
