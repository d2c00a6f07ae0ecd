/*
 * Stores one achievement's completed flag and its highest recorded completion fraction.
 */
using System;

[Serializable]
public class AchievementSaveData
{
    public bool achieved;
    public float completionPercentage;
}
