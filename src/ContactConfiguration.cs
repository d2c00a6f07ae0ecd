using UnityEngine;

/// <summary>
/// A serializable object to configure contact settings.
/// </summary>
/// <see cref="Contact"/>
/// <see cref="ContactInput"/>
[System.Serializable]
public class ContactConfiguration
{
    #region Fields

    /// <summary>
    /// What is the swipe threshold to determine when a swipe gesture has happened?
    /// </summary>
    [SerializeField, Tooltip("Swipe Threshold determines how fast the swipe has to be to be considered a swipe.")]
    private float swipeThreshold = 0.1f;
    
    /// <summary>
    /// How long has to pass before is is not a tap?
    /// </summary>
    [SerializeField, Tooltip("How long it takes for a contact to be considered a tap")]
    private float tapTime = 0.05f;

    #endregion

    #region Properties

    /// <summary>
    /// Get and set the swipe threshold.
    /// </summary>
    public float SwipeThreshold
    {
        get
        {
            return swipeThreshold;
        }
        set
        {
            swipeThreshold = value;
        }
    }

    /// <summary>
    /// Get and set the tap time..
    /// </summary>
    public float TapTime
    {
        get
        {
            return tapTime;
        }
        set
        {
            tapTime = value;
        }
    }

    #endregion
}
