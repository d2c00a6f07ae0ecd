// Stand-in for the I2 Localization plug-in (I2.Loc): the current language, term translations and
// {[PARAM]} parameters, over the languages and terms of Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Translates terms into the current language. The source asset is loaded lazily with
    /// <c>Resources.Load&lt;LanguageSourceAsset&gt;("I2Languages")</c> and loaded again when Resources
    /// hands out a new instance (after an engine reset). The chosen language is kept in the
    /// PlayerPrefs key "I2 Language"; without one the first language of the source is current.
    /// </summary>
    public static class LocalizationManager
    {
        public delegate void OnLocalizeCallback();

        private const string SourcePath = "I2Languages";
        private const string LanguagePrefKey = "I2 Language";

        private static readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        private static LanguageSourceAsset source;
        private static string currentLanguage;
        private static bool changingCultureInfo;

        /// <summary>Raised whenever everything is localized again (after a language change, LocalizeAll).</summary>
        public static event OnLocalizeCallback OnLocalizeEvent;

        /// <summary>Global parameter providers, asked in order after a local one.</summary>
        public static List<ILocalizationParamsManager> ParamManagers { get; } = new List<ILocalizationParamsManager>();

        /// <summary>The loaded sources (the I2Languages asset once loaded).</summary>
        public static List<LanguageSourceAsset> Sources { get; } = new List<LanguageSourceAsset>();

        /// <summary>Whether the current language is written right to left; this stand-in has none.</summary>
        public static bool IsRight2Left
        {
            get { return false; }
        }

        /// <summary>The current language; setting a language of the source changes it and localizes everything.</summary>
        public static string CurrentLanguage
        {
            get
            {
                UpdateSources();
                return currentLanguage ?? string.Empty;
            }

            set
            {
                UpdateSources();
                if (value == null || !Languages.Contains(value) || value == currentLanguage)
                {
                    return;
                }

                currentLanguage = value;
                PlayerPrefs.SetString(LanguagePrefKey, value);
                LocalizeAll(true);
            }
        }

        private static List<string> Languages
        {
            get { return source != null && source.Languages != null ? source.Languages : new List<string>(); }
        }

        /// <summary>Loads the source asset if Resources gives a different instance than the one in use.</summary>
        public static void UpdateSources()
        {
            LanguageSourceAsset asset = Resources.Load<LanguageSourceAsset>(SourcePath);
            if (ReferenceEquals(asset, source))
            {
                return;
            }

            source = asset;
            Sources.Clear();
            terms.Clear();
            if (asset != null)
            {
                Sources.Add(asset);
                if (asset.Terms != null)
                {
                    foreach (TermData term in asset.Terms)
                    {
                        if (term != null && term.Term != null && !terms.ContainsKey(term.Term))
                        {
                            terms.Add(term.Term, term.Languages);
                        }
                    }
                }
            }

            List<string> languages = Languages;
            string saved = PlayerPrefs.GetString(LanguagePrefKey, string.Empty);
            currentLanguage = languages.Contains(saved) ? saved : (languages.Count > 0 ? languages[0] : string.Empty);
        }

        /// <summary>The source's languages, in order (a new list).</summary>
        public static List<string> GetAllLanguages(bool SkipDisabled = true)
        {
            UpdateSources();
            return new List<string>(Languages);
        }

        /// <summary>Whether the source has exactly that language.</summary>
        public static bool HasLanguage(string Language, bool AllowDiscartingRegion = true, bool Initialize = true, bool SkipDisabled = true)
        {
            UpdateSources();
            return Language != null && Languages.Contains(Language);
        }

        /// <summary>
        /// The term's text in the current language; null for an unknown term. The right-to-left
        /// options change nothing here.
        /// </summary>
        public static string GetTermTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true)
        {
            UpdateSources();
            string[] translations;
            if (Term == null || !terms.TryGetValue(Term, out translations) || translations == null)
            {
                return null;
            }

            int index = Languages.IndexOf(currentLanguage);
            return index >= 0 && index < translations.Length ? translations[index] : null;
        }

        /// <summary>
        /// Replaces each {[NAME]} token by the value of the first provider that has one: the local
        /// manager, then <see cref="ParamManagers"/> in order. Tokens without a value stay.
        /// </summary>
        public static void ApplyLocalizationParams(ref string translation, ILocalizationParamsManager localParamsManager = null)
        {
            if (translation == null)
            {
                return;
            }

            int start = 0;
            while ((start = translation.IndexOf("{[", start, StringComparison.Ordinal)) >= 0)
            {
                int end = translation.IndexOf("]}", start + 2, StringComparison.Ordinal);
                if (end < 0)
                {
                    break;
                }

                string value = GetParameterValue(translation.Substring(start + 2, end - start - 2), localParamsManager);
                if (value == null)
                {
                    start = end + 2;
                }
                else
                {
                    translation = translation.Substring(0, start) + value + translation.Substring(end + 2);
                    start += value.Length;
                }
            }
        }

        /// <summary>Localizes every active Localize component, then raises <see cref="OnLocalizeEvent"/>.</summary>
        public static void LocalizeAll(bool Force = false)
        {
            foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(Force);
            }

            OnLocalizeEvent?.Invoke();
        }

        /// <summary>Kept as a setting only: this stand-in never changes the thread culture.</summary>
        public static void EnableChangingCultureInfo(bool bEnable)
        {
            changingCultureInfo = bEnable;
        }

        private static string GetParameterValue(string param, ILocalizationParamsManager localParamsManager)
        {
            string value = localParamsManager != null ? localParamsManager.GetParameterValue(param) : null;
            for (int i = 0; value == null && i < ParamManagers.Count; i++)
            {
                value = ParamManagers[i].GetParameterValue(param);
            }

            return value;
        }
    }
}
