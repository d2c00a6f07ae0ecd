/*
 * Fills a Dropdown on the same object with translations of the listed terms, in list order,
 * replacing its old options. It refreshes on Start, on each enable, and on every localization
 * event while subscribed between Start and OnDestroy. It skips the refresh while inactive or when
 * no current language is set.
 */
namespace I2.Loc
{
	#region using

	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;

	#endregion using

	[AddComponentMenu( "I2/Localization/Localize Dropdown" )]
	public class LocalizeDropdown : MonoBehaviour
	{
		public List<string> _Terms = new List<string>();


		#region Unity
		public void Start ()
		{
			LocalizationManager.OnLocalizeEvent += OnLocalize;
			OnLocalize();
		}

		public void OnDestroy()
		{
			LocalizationManager.OnLocalizeEvent -= OnLocalize;			
		}

		void OnEnable ()
		{
			OnLocalize();
		}
		#endregion

		#region Localize

		public void OnLocalize ()
		{
			// Don't localize when this isn't fully active yet
			if (!enabled || (gameObject==null) || !gameObject.activeInHierarchy)
				return;
			if (string.IsNullOrEmpty(LocalizationManager.CurrentLanguage))
				return;

			UpdateLocalization ();
		}

		public void UpdateLocalization()
        {
			var dropdown = GetComponent<Dropdown>();
			if (dropdown == null)
				return;

			dropdown.options.Clear();
			foreach ( var term in _Terms)
			{
				var translation = LocalizationManager.GetTermTranslation(term);
				dropdown.options.Add( new Dropdown.OptionData(translation));
			}
			// The options were rebuilt, so the caption is redrawn for the selected index, which is
			// kept.
			dropdown.RefreshShownValue();
		}
		#endregion
	}
}
