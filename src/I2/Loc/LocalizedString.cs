/*
 * Stores a term with right-to-left options and turns into its translated, parameter-applied text
 * whenever it converts to a string; a plain string converts into one with default options.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;

	#endregion using

	[System.Serializable]
	public struct LocalizedString
	{
		public string mTerm;
		public bool   mRTL_IgnoreArabicFix;
		public int    mRTL_MaxLineLength;
		public bool   mRTL_ConvertNumbers;

		#region Operators

		public static implicit operator string( LocalizedString s )
		{
			return s.ToString();
		}

		public static implicit operator LocalizedString( string term )
		{
			return new LocalizedString(){ mTerm = term} ;
		}

		public override string ToString ()
		{
			// The stored flags are inverted in this call, so with the default false fields the
			// Arabic fix is applied and true is passed as the last argument.
			string result = LocalizationManager.GetTermTranslation(mTerm, !mRTL_IgnoreArabicFix, mRTL_MaxLineLength, !mRTL_ConvertNumbers);
			LocalizationManager.ApplyLocalizationParams (ref result, null);
			return result;
		}
		#endregion
	}
}
