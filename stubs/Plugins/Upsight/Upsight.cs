// Stand-in for the Upsight marketing SDK (Upsight): milestone events are written to the log;
// billboards show nothing and rewards arrive only through UpsightManager.GrantRewardForTest.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The SDK's static entry points.</summary>
public static class Upsight
{
    public static void init()
    {
    }

    public static void setLoggerLevel(UpsightLoggerLevel level)
    {
    }

    /// <summary>Writes the milestone and its properties to the log.</summary>
    public static void recordMilestoneEvent(string scope, Dictionary<string, object> properties = null)
    {
        string values = properties == null ? string.Empty : string.Join(", ", properties.Select(p => p.Key + "=" + p.Value));
        Debug.Log("[Upsight] recordMilestoneEvent " + scope + " {" + values + "}");
    }

    /// <summary>Prepares the billboard of a scope; no billboard is ever shown.</summary>
    public static void prepareBillboard(string scope)
    {
    }
}

/// <summary>How much the SDK logs.</summary>
public enum UpsightLoggerLevel
{
    Verbose,
    Debug,
    Info,
    Warning,
    Error
}
