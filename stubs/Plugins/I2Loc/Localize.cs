// Stand-in for the I2 Localization plug-in (I2.Loc): the component that shows a term's translation
// in the Text on its object.
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    /// <summary>
    /// Translates <see cref="mTerm"/> into the current language, applies the parameters (this
    /// object's <see cref="ILocalizationParamsManager"/> and the global ones) and writes the result to
    /// the <see cref="Text"/> on this object, on enable and whenever everything is localized again.
    /// </summary>
    public class Localize : MonoBehaviour
    {
        public string mTerm;

        private void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            if (!enabled || !gameObject.activeInHierarchy || string.IsNullOrEmpty(mTerm))
            {
                return;
            }

            string translation = LocalizationManager.GetTermTranslation(mTerm);
            if (translation == null)
            {
                return;
            }

            LocalizationManager.ApplyLocalizationParams(ref translation, GetComponent<ILocalizationParamsManager>());

            Text text = GetComponent<Text>();
            if (text != null)
            {
                text.text = translation;
            }
        }
    }
}
