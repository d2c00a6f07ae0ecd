/*
 * One unlock rule for a database entry: unlockType chooses which of the other fields
 * GameDatabaseEntry reads. The string fields hold enum names and are parsed on every read.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnlockConditionGameDatabaseEntry
{
    /// <summary>
    /// Fields read per type: UnlockByPurchase uses Price; UnlockByFlag uses DatabaseEntry,
    /// UnlockFlag and the character, level or world condition that DatabaseEntry names;
    /// UnlockByEmblem uses LevelEmblemCondition and EmblemAmount; UnlockByWorldEmblem uses
    /// WorldCondition and EmblemAmount; WorldSpecificUnlockByEmblem uses only EmblemAmount and
    /// takes its world from GameManager.
    /// </summary>
    [SerializeField] private eUnlockType unlockType;
    [SerializeField]
    [EnumConditionalHide("unlockType", (int)eUnlockType.UnlockByDefault, new int[]{(int)eUnlockType.UnlockByFlag}, true)]
    private eGameDatabaseEntries databaseEntry;
    [SerializeField]
    [StringAsEnumConditionalHide(typeof(eGameDatabaseLevels), "databaseEntry", (int)eGameDatabaseEntries.Characters, new int[]{(int)eGameDatabaseEntries.Levels}, true)]
    private string levelCondition;
    [SerializeField]
    [StringAsEnumConditionalHide(typeof(eGameDatabaseCharacters), "databaseEntry", (int)eGameDatabaseEntries.Characters, new int[]{(int)eGameDatabaseEntries.Characters}, true)]
    private string characterCondition;
    /// <summary>
    /// Read both by world flag conditions and by UnlockByWorldEmblem, which is why two attributes
    /// reference it.
    /// </summary>
    [SerializeField]
    [StringAsEnumConditionalHide(typeof(eGameDatabaseWorlds), "databaseEntry", (int)eGameDatabaseEntries.Characters, new int[]{(int)eGameDatabaseEntries.Worlds}, true)]
    [StringAsEnumConditionalHide(typeof(eGameDatabaseWorlds), "unlockType", (int)eUnlockType.UnlockByDefault, new int[]{ (int)eUnlockType.UnlockByWorldEmblem }, true)]
    private string worldCondition;
    [SerializeField]
    [EnumConditionalHide("unlockType", (int)eUnlockType.UnlockByDefault, new int[]{(int)eUnlockType.UnlockByFlag}, true)]
    private eUnlockFlag unlockFlag;
    [SerializeField]
    [IntConditionalHide("unlockType", (int)eUnlockType.UnlockByDefault, new int[]{(int)eUnlockType.UnlockByPurchase}, true)]
    private int price;
    [SerializeField]
    [IntConditionalHide("unlockType", (int)eUnlockType.UnlockByDefault, new int[]{(int)eUnlockType.UnlockByEmblem, (int)eUnlockType.UnlockByWorldEmblem, (int)eUnlockType.WorldSpecificUnlockByEmblem}, true)]
    private int emblemAmount;
    [SerializeField]
    [StringAsEnumConditionalHide(typeof(eGameDatabaseLevels), "unlockType", (int)eUnlockType.UnlockByDefault, new int[]{(int)eUnlockType.UnlockByEmblem}, true)]
    private string levelEmblemCondition;

    public eUnlockType UnlockType
    {
        get
        {
            return unlockType;
        }
    }

    public eGameDatabaseEntries DatabaseEntry
    {
        get
        {
            return databaseEntry;
        }
    }

    /// <summary>
    /// Enum.Parse runs on each read; a stored name that is missing from eGameDatabaseLevels makes
    /// the getter throw ArgumentException, so renaming an enum value breaks stored conditions that
    /// use the old name.
    /// </summary>
    public eGameDatabaseLevels LevelCondition
    {
        get
        {
            return (eGameDatabaseLevels)Enum.Parse(typeof(eGameDatabaseLevels), levelCondition);
        }
    }

    public eGameDatabaseCharacters CharacterCondition
    {
        get
        {
            return (eGameDatabaseCharacters)Enum.Parse(typeof(eGameDatabaseCharacters), characterCondition);
        }
    }

    public eGameDatabaseWorlds WorldCondition
    {
        get
        {
            return (eGameDatabaseWorlds)Enum.Parse(typeof(eGameDatabaseWorlds), worldCondition);
        }
    }

    public eUnlockFlag UnlockFlag
    {
        get
        {
            return unlockFlag;
        }
    }

    public int Price
    {
        get
        {
            return price;
        }
    }

    public int EmblemAmount
    {
        get
        {
            return emblemAmount;
        }
    }

    /// <summary>
    /// Parsed from the stored name like LevelCondition; IsEmblemCountMet then uses the resulting
    /// value's name as the emblem level key.
    /// </summary>
    public eGameDatabaseLevels LevelEmblemCondition
    {
        get
        {
            return (eGameDatabaseLevels)Enum.Parse(typeof(eGameDatabaseLevels), levelEmblemCondition);
        }
    }
}
