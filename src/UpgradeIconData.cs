/*
 * Serializable inspector record that pairs an upgrade, stored as a string, with its icon and
 * infographic sprites.
 */
using System;
using UnityEngine;

[Serializable]
public struct UpgradeIconData
{
    [SerializeField, StringAsEnum(typeof(eGameDatabaseUpgrades))]
    private string upgrade;

    [SerializeField]
    public Sprite UpgradeIcon;

    [SerializeField]
    public Sprite Infographic;

    public eGameDatabaseUpgrades Upgrade
    {
        get
        {
            // The string is parsed on every read, so one that names no eGameDatabaseUpgrades value
            // throws here rather than when the data is loaded.
            return (eGameDatabaseUpgrades)Enum.Parse(typeof(eGameDatabaseUpgrades), upgrade);
        }
    }
}
