using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

public class CycleLanguage : MonoBehaviour
{
	[SerializeField]
	private Text buttonText;

	/// <summary>
	/// Index of the selected language; each Cycle starts from the active language, so it selects the
	/// one after it.
	/// </summary>
	private int currentLanguage;

	void Awake()
	{
		buttonText.text = LocalizationManager.CurrentLanguage;
	}

	public void Cycle()
	{
		List<string> languages = LocalizationManager.GetAllLanguages(true);
	
		// Wraps back to 0 after the last language. An empty list would divide by zero.
		currentLanguage = (languages.IndexOf(LocalizationManager.CurrentLanguage) + 1) % languages.Count;
	
		buttonText.text = languages[currentLanguage];
		LocalizationManager.CurrentLanguage = languages[currentLanguage];
	}
}
