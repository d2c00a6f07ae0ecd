/*
 * Static shortcuts that pass a term to the localization manager's translation lookup. Each
 * overload fills the arguments it omits with defaults.
 */
namespace I2.Loc
{
    using UnityEngine;
	public static  class ScriptLocalization
	{
		public static string Get( string Term )
		{
			// Right-to-left fixing follows the manager's current language direction; 0 and false
			// are passed for the rest.
			return LocalizationManager.GetTermTranslation(Term, LocalizationManager.IsRight2Left, 0, false);
		}

		public static string Get( string Term, bool FixForRTL )
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, 0, false);
		}

		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL )
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, false );
		}

		public static string Get( string Term, bool FixForRTL, int maxLineLengthForRTL, bool ignoreNumbers )
		{
			return LocalizationManager.GetTermTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreNumbers );
		}
	}
}
