/*
 * Each time it is enabled, fills a Dropdown on the same object with all languages and selects the
 * current one. Picking an option then sets the current language to that option's text.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;
	using UnityEngine.UI;

	#endregion using

	[AddComponentMenu( "I2/Localization/SetLanguage Dropdown" )]
	public class SetLanguageDropdown : MonoBehaviour
	{
		#region Unity
		private void OnEnable()
		{
			var dropdown = GetComponent<Dropdown>();
			if (dropdown == null)
				return;

			string CurrentLanguage = LocalizationManager.CurrentLanguage;
			// Sources are loaded first when none exist, so the language list can be built.
			if  (LocalizationManager.Sources.Count == 0)
				LocalizationManager.UpdateSources();
			var languages = LocalizationManager.GetAllLanguages(true);
			dropdown.ClearOptions();
			dropdown.AddOptions( languages );
			// IndexOf gives -1 when the current language is not listed; OnValueChanged turns
			// negative indices into the first option.
			dropdown.value = languages.IndexOf(CurrentLanguage);
			// Removing before adding keeps a single listener across repeated enables.
			dropdown.onValueChanged.RemoveListener( OnValueChanged );
			dropdown.onValueChanged.AddListener( OnValueChanged );
        }

		private void OnValueChanged( int index ) 
		{
			var dropdown = GetComponent<Dropdown>();
		    if (index < 0)
		    {
		        index = 0;
		        dropdown.value = index;
		    }
		    LocalizationManager.CurrentLanguage = dropdown.options[index].text;
		}		
		#endregion
	}
}
