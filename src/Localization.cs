using I2.Loc;

/// <summary>
/// Syntactic sugar to access localized text from I2 extensions.
/// </summary>
public static class Localization
{
	/// <summary>
	/// Retrieve translated string for key provided. Sheet defaults to LocalizationSheet.
	/// </summary>
	/// <returns>Translated string.</returns>
	/// <param name="key">Key.</param>
	/// <param name="sheet">Sheet.</param>
	public static string GetTranslation(string key, string sheet = "LocalizationSheet")
	{
		// Generate key for accessing the data in the foreign table we were provided.
		string concat = string.Format("{0}/{1}", sheet, key);

		// Translate the key
		string translated = LocalizationManager.GetTermTranslation(concat);

		// Fall back to the raw key when no translation is found.
		if (string.IsNullOrEmpty(translated))
		{
			// Returns the bare key, "Play", not the lookup term "LocalizationSheet/Play", so
			// missing translations still show the key.
			return key;
		}
		else
		{
			return translated;
		}
	}
}
