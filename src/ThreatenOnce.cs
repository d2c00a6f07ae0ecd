using UnityEngine;

/// <summary>
/// Loops the Attack animation every frame while threatening is set.
/// </summary>
public class ThreatenOnce : MonoBehaviour
{
    [HideInInspector] public bool threatening;
    /// <summary>
    /// Never set to true here, so the check below doesn't limit anything on its own.
    /// </summary>
    private bool hasThreatened;

    [SerializeField] private GameAnimation anim;

    void Update()
    {
        if(threatening && !hasThreatened)
        {
            anim.PlayAnimation(eAnimations.Attack, 1f, 0);
        }
    }
}
