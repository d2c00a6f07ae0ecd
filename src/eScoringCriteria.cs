/// <summary>
/// The three emblems of a level. The values index the emblem arrays, in the order the scoring
/// data lists them.
/// </summary>
public enum eScoringCriteria
{
    EnemiesBashed = 0,
    CoinsCollected = 1,
    Time = 2
}
