/*
 * Makes the configured name the current language, but only when the manager reports that it has
 * that language; OnClick does the same.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;

	#endregion using

	[AddComponentMenu( "I2/Localization/SetLanguage Button" )]
	public class SetLanguage : MonoBehaviour
	{
		public string _Language;

		#region Unity
		void OnClick()
		{
			ApplyLanguage();
		}
		#endregion

		public void ApplyLanguage()
		{
			if (LocalizationManager.HasLanguage(_Language, true, true, true))
				LocalizationManager.CurrentLanguage = _Language;
		}
	}
}
