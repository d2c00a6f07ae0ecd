/*
 * Defines a serializable achievement made of conditions and keeps its progress in the main
 * player's profile. OnEnable hands each Condition two callbacks. EvaluateConditions runs when a
 * condition is met, and SaveCompletionPercentage runs on every tracked value change. Both read and
 * write the same AchievementSaveData entry keyed by ID, and stored completion only rises, because
 * each write keeps the larger of the new and stored values. When every condition is met, the entry
 * is marked achieved and the shared OnAchievementCompleted delegate is raised; later evaluations
 * stop at an early return.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Achievement 
{
    /// <summary>
    /// Static, so one delegate serves every achievement.
    /// </summary>
    private static AchievementCompletedDelegate onAchievementCompleted;

    [SerializeField]
    private string name = "Achievement";
    [SerializeField]
    private string description = "GOOD JOB!";
    [SerializeField]
    private string id = string.Empty;
    [SerializeField]
    List<Condition> conditions;
    
    public static AchievementCompletedDelegate OnAchievementCompleted { get { return onAchievementCompleted; } set { onAchievementCompleted = value; } }
    /// <summary>
    /// The stored text is passed to Localization.GetTranslation on every read, so Name and
    /// Description follow the current translation.
    /// </summary>
    public string Name { get { return Localization.GetTranslation(name, "LocalizationSheet"); } }
    public string Description { get { return Localization.GetTranslation(description, "LocalizationSheet"); } }
    public string ID { get { return id; } }
    public List<Condition> Conditions { get { return conditions; } }

    /// <summary>
    /// A key seen for the first time gets a fresh entry, so callers receive an object they can
    /// update in place and the change lands in the profile's AchievedAchievements dictionary.
    /// </summary>
    public static AchievementSaveData GetSaveData(string key)
    {
        if (!GameManager.GetMainPlayer().GetPlayerProfile().GetData().AchievedAchievements.ContainsKey(key))
        {
            GameManager.GetMainPlayer().GetPlayerProfile().GetData().AchievedAchievements.Add(key, new AchievementSaveData());
        }
        return GameManager.GetMainPlayer().GetPlayerProfile().GetData().AchievedAchievements[key];
    }

    /// <summary>
    /// Must run before conditions report progress: it wires each condition's callbacks, and
    /// Condition.OnEnable also clears that condition's in-memory progress.
    /// </summary>
    public void OnEnable()
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            conditions[i].OnEnable(EvaluateConditions, SaveCompletionPercentage);
        }
    }
    public void OnDisable()
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            conditions[i].OnDisable();
        }
    }

    public float GetCompletionPercentage()
    {  
        AchievementSaveData data = GetSaveData(ID);
        // Reading progress also stores it, keeping the higher of the live and saved values, so
        // conditions reset by OnEnable cannot lower saved progress.
        data.completionPercentage = Mathf.Max(CalculateCompletionPercentage(), data.completionPercentage);
        return data.completionPercentage;
    }

    public bool IsPercentageAchievement()
    {
        for (int i = 0; i < conditions.Count; i++)
        {
            if (conditions[i].IsPercentageCondition())
            {
                return true;
            }
        }

        return false;
    }

    void EvaluateConditions()
    {
        AchievementSaveData saveData = GetSaveData(ID);

        // Once achieved, the saved percentage is frozen and the completed event is not raised
        // again.
        if (saveData.achieved) { return; }

        saveData.completionPercentage = Mathf.Max(CalculateCompletionPercentage(), saveData.completionPercentage);

        // Completion needs every condition's Achieved flag, and one false flag ends the scan.
        bool isComplete = true;
        for (int i = 0; i < conditions.Count; i++)
        {
            if (!conditions[i].Achieved)
            {
                isComplete = false;
                break;
            }
        }

        if (isComplete)
        {
            GetSaveData(ID).achieved = true;
            if (OnAchievementCompleted != null)
            {
                OnAchievementCompleted(this);
            }
        }
    }
    /// <summary>
    /// Runs after every matching statistic change, so progress is saved even when no condition has
    /// just been met.
    /// </summary>
    void SaveCompletionPercentage()
    {
        AchievementSaveData saveData = GetSaveData(ID);

        if (saveData.achieved) { return; }

        saveData.completionPercentage = Mathf.Max(CalculateCompletionPercentage(), saveData.completionPercentage);
    }
    /// <summary>
    /// Averages the conditions' percentages. If any condition lacks a percentage, partial progress
    /// is reported as 0 and only a full 1 survives. Example: 0.5 (with percentage) and 0 (without)
    /// average 0.25, which becomes 0. With both met, each reports 1, the average is 1, and it
    /// stays.
    /// </summary>
    float CalculateCompletionPercentage()
    {
        float completionPercentage = 0f;

        bool isComplete = true;
        for (int i = 0; i < conditions.Count; i++)
        {
            completionPercentage += conditions[i].AchievedPercentage;

            if (!conditions[i].HasPercentage)
            {
                isComplete = false;
            }
        }

        completionPercentage /= conditions.Count;

        if (!isComplete && completionPercentage != 1f)
        {
            completionPercentage = 0f;
        }

        return completionPercentage;
    }
}
