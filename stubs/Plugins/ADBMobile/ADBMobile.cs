// Stand-in for the Adobe Mobile analytics plug-in (ADBMobile): states, actions and lifecycle
// collection, each written to the log. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Analytics calls, logged as "[ADBMobile] Call name {key=value, ...}".</summary>
public static class ADBMobile
{
    public static void SetContext()
    {
        Debug.Log("[ADBMobile] SetContext");
    }

    public static void SetDebugLogging(bool enabled)
    {
        Debug.Log("[ADBMobile] SetDebugLogging " + enabled);
    }

    public static void CollectLifecycleData(Dictionary<string, string> contextData = null)
    {
        Debug.Log("[ADBMobile] CollectLifecycleData " + Format(contextData));
    }

    public static void PauseCollectingLifecycleData()
    {
        Debug.Log("[ADBMobile] PauseCollectingLifecycleData");
    }

    public static void TrackState(string state, Dictionary<string, string> contextData)
    {
        Debug.Log("[ADBMobile] TrackState " + state + " " + Format(contextData));
    }

    public static void TrackAction(string action, Dictionary<string, string> contextData)
    {
        Debug.Log("[ADBMobile] TrackAction " + action + " " + Format(contextData));
    }

    private static string Format(Dictionary<string, string> contextData)
    {
        return contextData == null ? "{}" : "{" + string.Join(", ", contextData.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
