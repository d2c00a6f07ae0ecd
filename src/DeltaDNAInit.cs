using UnityEngine;
using DeltaDNA;

/// <summary>
/// Starts the DeltaDNA analytics SDK; GameManager and PlayerProfile record their events through it
/// afterwards.
/// </summary>
public class DeltaDNAInit : MonoBehaviour
{
    #region Methods

    /// <summary>
    /// Static, so it can run without an instance.
    /// </summary>
    public static void Initialize()
    {
        DDNA.Instance.StartSDK();
    }

    #endregion
}
