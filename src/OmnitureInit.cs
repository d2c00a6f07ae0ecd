/*
 * Keeps its object across scene loads and ties ADBMobile lifecycle collection to the app: pausing
 * or disabling stops it, and resuming restarts it. The static Initialize sets the context and
 * starts lifecycle collection with a launch entry. It then turns on debug logging and sends one
 * test state and one test action.
 */
using UnityEngine;
using System.Collections.Generic;

public class OmnitureInit : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
    
    public static void Initialize()
    {
        ADBMobile.SetContext();

        Dictionary<string, string> contextData = new Dictionary<string, string>();
        contextData.Add("launch.data", "added");
        
        ADBMobile.CollectLifecycleData(contextData);
        ADBMobile.SetDebugLogging(true);

        trackState();
        trackAction();
    }
    
    void OnDisable()
    {
        ADBMobile.PauseCollectingLifecycleData();
    }
    
    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            ADBMobile.PauseCollectingLifecycleData();
        }
        else
        {
            // Resumes without context data, unlike the launch call in Initialize.
            ADBMobile.CollectLifecycleData();
        }
    }
    
    // SAMPLE CODE
    static void trackState()
    {
        Dictionary<string, string> contextData = new Dictionary<string, string>();
        contextData.Add("cdataKey", "cdataValue");
        
        ADBMobile.TrackState("testState", contextData);
    }
    
    static void trackAction()
    {
        ADBMobile.TrackAction("testAction", null);
    }
}
