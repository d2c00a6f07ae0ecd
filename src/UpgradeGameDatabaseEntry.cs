/*
 * Adds a skin setting, a skin type and a description key to a database entry. The description is
 * translated through Localization from the LocalizationSheet sheet on every read and is not
 * cached.
 */
using UnityEngine;

[System.Serializable]
public class UpgradeGameDatabaseEntry : GameDatabaseEntry {
    
    [Header("Upgrade Fields")]
    [SerializeField] private eSkinType skinSetting;
    [SerializeField, EnumConditionalHide("skinSetting", 0, new int[] { 1 }, true)] private eSkinnerSkinType skinType;
    [SerializeField] private string descriptionKey;

    public eSkinType SkinSetting {
        get {
            return skinSetting;
        }
    }
    public eSkinnerSkinType SkinType {
        get {
            return skinType;
        }
    }
    public string Description {
        get {
            return Localization.GetTranslation(this.descriptionKey,"LocalizationSheet");
        }
    }
}
