/// <summary>
/// Raised after an achievement condition has re-evaluated its statistic.
/// </summary>
public delegate void ConditionChangedDelegate();
