// Stand-in for the I2 Localization plug-in (I2.Loc): the asset holding the languages and terms,
// loaded from Resources/I2Languages.json.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// Languages and their translations: <c>mTerms[i].Languages[j]</c> is term i in <c>mLanguages[j]</c>.
    /// </summary>
    public class LanguageSourceAsset : ScriptableObject
    {
        [SerializeField]
        private List<string> mLanguages = new List<string>();

        [SerializeField]
        private List<TermData> mTerms = new List<TermData>();

        public List<string> Languages
        {
            get { return mLanguages; }
        }

        public List<TermData> Terms
        {
            get { return mTerms; }
        }
    }

    /// <summary>A term and its translation per language, in the order of the source's languages.</summary>
    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages;
    }
}
