/// <summary>
/// Raised when an achievement condition is met.
/// </summary>
public delegate void ConditionAchievedDelegate();
