/// <summary>
/// Statistics kept in the save profile, numbered 0..n-1; SaveData creates one entry per value,
/// keyed by its name.
/// </summary>
public enum eStatisticType
{
    CoinCount = 0,
    TimeCollected,
    TimersCollectedDuringBoss,
    PowerUpCollectedCount,
    PowerUpCollectedInCurrentLevelCount,
    TranquilizerGlovePickup,
    EnemiesDefeated,
    EnemiesDefeatedInAir,
    TimeSinceEnemyDefeated,
    CoinPercentCollectedInALevel,
    EnemyPercentDefeatedInALevel,
    TimeRemaining,
    LevelsWithAllEmblemsCollected,
    EmblemsCollected,
    EmblemsCollectedAsKD,
    EmblemsCollectedAsCM,
    LevelsCompleted,
    HeadsJumpedOnInARow,
    UpgradesUnlocked,
    BossesDefeatedAsKD,
    BossesDefeatedAsCM
}
