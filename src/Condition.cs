/*
 * Tracks one keyed value of a game statistic against a threshold and reports to its owner through
 * two callbacks. OnEnable subscribes to the statistic's OnDataChanged event and clears progress.
 * Each change for the matching key recomputes Achieved and a 0..1 percentage. When the condition
 * is met, it calls the achieved callback and saves the player's profile. The changed callback runs
 * on every matching change.
 */
using UnityEngine;
using System;

[Serializable]
public class Condition
{
    [SerializeField]
    [StringAsEnumAttribute(typeof(eStatisticType))]
    private string statisticName = "default";
    [SerializeField]
    private string keyName = "default";
    [SerializeField]
    private float threshold;
    [SerializeField]
    eThresholdConditionType thresholdType;
    [SerializeField]
    bool hasPercentage = true;

    bool achieved = false;
    float achievedPercentage = 0;
    ConditionAchievedDelegate onConditionAchieved;
    ConditionChangedDelegate onConditionValueChanged;

    public bool HasPercentage { get { return hasPercentage; } }
    public bool Achieved { get { return achieved; } }
    public float AchievedPercentage { get { return Mathf.Clamp(achievedPercentage, 0f, 1f); } }
    public void OnEnable(ConditionAchievedDelegate conditionAchieved, ConditionChangedDelegate conditionChanged) 
    { 
        onConditionAchieved = conditionAchieved;
        Statistic statistic = GameManager.Statistics[statisticName];
        statistic.OnDataChanged += OnDataChanged;

        achieved = false;
        achievedPercentage = 0;
        this.onConditionValueChanged = conditionChanged;
    }
    public void OnDisable() 
    {        
        Statistic statistic = GameManager.Statistics[statisticName];
        statistic.OnDataChanged -= OnDataChanged;
        onConditionAchieved = null;
    }

    public bool IsPercentageCondition()
    {
        return hasPercentage;
    }

    void OnDataChanged(string key, float data)
    {
        if (key != keyName) { return; }

        // Percentage per comparison: EqualTo gives data/threshold (threshold 10, data 4 gives
        // 0.4). LessThan gives 0 until met. MoreThan gives data/(threshold+1) (threshold 10, data
        // 5 gives about 0.45, met once data exceeds 10).
        switch (thresholdType)
        {
            case eThresholdConditionType.EqualTo:
                achieved = Mathf.Approximately(data, threshold);
                achievedPercentage = 1 - ((threshold - data) / threshold);
                break;
            case eThresholdConditionType.LessThan:
                achieved = data < threshold;
                achievedPercentage = 0f;
                break;
            case eThresholdConditionType.MoreThan:
                achieved = data > threshold;
                achievedPercentage = Mathf.Clamp01(data / (threshold + 1));
                break;
        }

        achievedPercentage = Mathf.Clamp01(achievedPercentage);

        // A condition without percentage shows 0 until met, then 1 like the others.
        if (!hasPercentage)
        {
            achievedPercentage = 0f;
        }

        // A met condition always reports 1, which CalculateCompletionPercentage needs to reach a
        // full average.
        if (achieved)
        {
            achievedPercentage = 1f;
            onConditionAchieved();
            GameManager.GetMainPlayer().SaveProfile();
        }

        // Runs on every matching change, met or not, so the owner can store the latest percentage.
        onConditionValueChanged();
    }
}
