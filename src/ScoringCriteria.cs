using System;
using UnityEngine;

/// <summary>
/// Wrapper class for the levels scoring criteria
/// </summary>
[Serializable]
public class ScoringCriteria {
    [SerializeField]
    private int coinGoal = 100;
    [SerializeField]
    private int enemyGoal = 20;
    [SerializeField]
    private float timeGoal = 2f;

    /// <summary>
    /// How many coins required to meet the goal
    /// </summary>
    /// <value>The coin goal.</value>
    public int CoinGoal { get { return coinGoal; } }

    /// <summary>
    /// How many enemies to defeat to meet the scoring criteria
    /// </summary>
    /// <value>The enemy goal.</value>
    public int EnemyGoal { get { return enemyGoal; } }

    /// <summary>
    /// How many minutes and seconds the challenge will take to complete in the form M.SS
    /// </summary>
    /// <value>The time goal.</value>
    public float TimeGoal { get { return timeGoal; } }

    /// <summary>
    /// Adds the given criteria of an instance of LevelScoringData
    /// </summary>
    /// <param name="scoringData">Scoring data.</param>
    public bool[] ScoreLevelData(LevelScoringData scoringData) {
        bool[] metScoringCriteria = new bool[3];
        if(scoringData.DefeatedEnemiesCount >= enemyGoal) {
            // Index 0 is the enemy goal, 1 the coin goal and 2 the time goal.
            metScoringCriteria[0] = true;
        }

        if(scoringData.CollectedCoinCount >= coinGoal) {
            metScoringCriteria[1] = true;
        }

        // Both sides are rounded up, so 1.2 and 1.9 both count as 2; the goal is met when the time
        // is at least the goal, not at most.
        if(Mathf.Ceil(scoringData.Time) >= Mathf.Ceil(timeGoal)) {
            metScoringCriteria[2] = true;
        }

        return metScoringCriteria;
    }
}
