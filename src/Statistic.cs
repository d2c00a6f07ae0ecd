/*
 * Wraps a StatisticData's string-to-float map with accessors that create missing keys at 0, and
 * calls the change callback after every SetData. The constructor runs a creator delegate on the
 * new object before returning, so that delegate can attach OnDataChanged.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Statistic
{
    private StatisticData statData;
    private DataChangedDelegate onDataChanged;

    public Statistic(StatisticData data, StatisticCreatorDelegate construction)
    {
        statData = data;
        construction(this);
    }

    public DataChangedDelegate OnDataChanged
    {
        get { return onDataChanged; }
        set { onDataChanged = value; }
    }

    /// <summary>
    /// Reading an unknown key stores a 0 for it, so reads also grow the saved map.
    /// </summary>
    public float GetData(string key = "default")
    {
        if (!statData.Data.ContainsKey(key))
        {
            statData.Data.Add(key, 0);
        }

        return statData.Data[key];
    }

    public void SetData(float value, string key = "default")
    {
        if (!statData.Data.ContainsKey(key))
        {
            statData.Data.Add(key, 0);
        }

        statData.Data[key] = value;

        if (OnDataChanged != null)
        {
            OnDataChanged(key, value);
        }
    }

    /// <summary>
    /// Fires no callback.
    /// </summary>
    public void ClearData()
    {
        statData.Data.Clear();
    }
}

[Serializable]
public class StatisticData
{
    private Dictionary<string, float> data = new Dictionary<string, float>();

    public Dictionary<String, float> Data
    {
        get { return data; }
    }
}
