/*
 * On Start, plays the configured animation once through the referenced GameAnimation, at normal
 * speed from frame zero.
 */
using UnityEngine;

public class PlayAdditiveAnimation : MonoBehaviour
{
    #region Serialized Private Data Members

    [Header ("Animation")]
    [SerializeField]
    private GameAnimation gameAnimator;

    [SerializeField]
    private eAnimations playAnimation;

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        this.gameAnimator.PlayAnimation(this.playAnimation, 1.0f, 0);
    }

    #endregion
}
