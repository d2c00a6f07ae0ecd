using UnityEngine;

/// <summary>
/// Plays the Attack animation once when threatening is set.
/// </summary>
public class ThreatenOnce : MonoBehaviour
{
    [HideInInspector] public bool threatening;
    private bool hasThreatened;

    [SerializeField] private GameAnimation anim;

    void Update()
    {
        if(threatening && !hasThreatened)
        {
            anim.PlayAnimation(eAnimations.Attack, 1f, 0);
            hasThreatened = true;
        }
    }
}
