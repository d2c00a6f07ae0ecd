using UnityEngine;

/// <summary>
/// If you are changing the objects/structure of the game database, you need
/// to make sure to create an entirely new game database asset.
/// Any additions typically require having a new databse asset and there
/// are no check/guards in place to perform updates to database assets as
/// of version 2.6.
/// </summary>
[System.Serializable]
public class PowerupGameDatabaseEntry : GameDatabaseEntry
{
    [Header("Powerup Fields")]
    [SerializeField][StringAsEnum(typeof(eGameDatabaseCharacters))] private string[] supportedCharacters;
    [SerializeField] private eSkinType skinSetting;
    /// <summary>
    /// Shown in the inspector only when skinSetting is DeviceSpecific.
    /// </summary>
    [SerializeField][EnumConditionalHide("skinSetting", (int)eSkinType.DeviceSpecific, new int[]{1}, true)] private eSkinnerSkinType skinType;
    [SerializeField] private string descriptionKey;
 
    [SerializeField] private string upsightRewardKey;

    public eSkinType SkinSetting
    {
        get
        {
            return skinSetting;
        }
    }

    public eSkinnerSkinType SkinType
    {
        get
        {
            return skinType;
        }
    }

    public string Description
    {
        get
        {
            return Localization.GetTranslation(descriptionKey, "LocalizationSheet");
        }
    }

    public string UpsightRewardKey
    {
        get
        {
            return upsightRewardKey;
        }
    }

    /// <summary>
    /// Compares enum names as strings, so renaming a character enum value silently drops its
    /// support. Throws if the array was never serialized.
    /// </summary>
    public bool IsSupportedCharacter(eGameDatabaseCharacters characterType)
    {
        for (int i = 0; i < supportedCharacters.Length; i++)
        {
            if (supportedCharacters[i] == characterType.ToString())
            {
                return true;
            }
        }

        return false;
    }
}
