/// <summary>
/// Boosts in the order of GameDatabase.powerups; the name is the boost's ID.
/// </summary>
public enum eGameDatabasePowerups
{
    powerup_fumes = 0,
    powerup_magnet,
    powerup_shield,
    powerup_supershoes,
    powerup_tranquilizer
}
