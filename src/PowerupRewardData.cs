using System;

/// <summary>
/// The powerup granted by a reward, and whether it is granted for the next game.
/// </summary>
[Serializable]
public class PowerupRewardData
{
    public eGameDatabasePowerups powerupType;

    public bool isRewarded;
}
