/// <summary>
/// Upgrades in the order of GameDatabase.upgrades, which is also the store-button order; the
/// name is the upgrade's ID.
/// </summary>
public enum eGameDatabaseUpgrades
{
    upgrade_armor = 0,
    upgrade_extendopunch,
    upgrade_jetboots,
    upgrade_jetgloves,
    upgrade_securitypockets
}
