using UnityEngine;

/// <summary>
/// Keeps its object alive across scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour
{
    #region Methods

    private void Awake()
    {
        Object.DontDestroyOnLoad(gameObject);
    }

    #endregion
}
