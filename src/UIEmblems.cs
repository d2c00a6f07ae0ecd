using UnityEngine;
using UnityEngine.UI;

// Holds the emblem images shown to the player
public class UIEmblems : MonoBehaviour
{
    [SerializeField]
    private Image[] emblems;

    /// <summary>
    /// Hands out the array itself, so callers can change its entries.
    /// </summary>
    public Image[] Emblems
    {
        get { return emblems; }
    }
}
