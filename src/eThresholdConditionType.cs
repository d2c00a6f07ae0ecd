/// <summary>
/// How a condition compares a statistic with its threshold.
/// </summary>
public enum eThresholdConditionType
{
    EqualTo = 0,
    LessThan,
    MoreThan
}
