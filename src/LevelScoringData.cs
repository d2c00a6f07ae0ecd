/*
 * Serializable record of one level run's results. It holds counts of coins, enemies, boss hits,
 * powerups and timers, the elapsed time, emblem flags and counts, and the win state, each read and
 * written through a plain property.
 */
using UnityEngine;

[System.Serializable]
public class LevelScoringData
{
    int collectedCoinCount;
    int defeatedEnemiesCount;
    int bossMissedHits;
    int hitDuringBossFight;
    float time;
    /// <summary>
    /// One flag per emblem. The array is not created here, so it stays null until assigned.
    /// </summary>
    bool[] emblems;
    int emblemCount;
    int newEmblemCount;
    int powerupsCollected;
    int timersCollected;
    eGameWinState winState;

    #region Properties
    public int CollectedCoinCount
    {
        get { return collectedCoinCount; }
        set { collectedCoinCount = value; }
    }

    public int DefeatedEnemiesCount
    {
        get { return defeatedEnemiesCount; }
        set { defeatedEnemiesCount = value; }
    }

    public int BossMissedHits
    {
        get { return bossMissedHits; }
        set { bossMissedHits = value; }
    }

    public int HitDuringBossFight
    {
        get { return hitDuringBossFight; }
        set { hitDuringBossFight = value; }
    }

    public float Time
    {
        get { return time; }
        set { time = value; }
    }

    public bool[] Emblems
    {
        get { return emblems; }
        set { emblems = value; }
    }

    public int EmblemCount
    {
        get { return emblemCount; }
        set { emblemCount = value; }
    }

    public int NewEmblemCount
    {
        get { return newEmblemCount; }
        set { newEmblemCount = value; }
    }

    public int PowerupsCollected
    {
        get { return powerupsCollected; }
        set { powerupsCollected = value; }
    }

    public int TimersCollected
    {
        get { return timersCollected; }
        set { timersCollected = value; }
    }

    public eGameWinState WinState
    {
        get { return winState; }
        set { winState = value; }
    }
    #endregion

    /// <summary>
    /// Zeroes the per-run counters and the time and sets WinState to None. Emblems and emblemCount
    /// are left unchanged, so they survive a reset.
    /// </summary>
    public void Reset()
    {
        collectedCoinCount = 0;
        defeatedEnemiesCount = 0;
        bossMissedHits = 0;
        // Goes through the property, which assigns the same field as the other lines do directly.
        HitDuringBossFight = 0;
        time = 0.0f;
        newEmblemCount = 0;
        powerupsCollected = 0;
        timersCollected = 0;
        winState = eGameWinState.None;
    }
}
