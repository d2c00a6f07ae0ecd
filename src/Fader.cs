/*
 * Fades a screen overlay by setting FadeIn and FadeOut bool parameters on an Animator. fadeState
 * records which side it is on, so each coroutine acts only from the opposite state and otherwise
 * ends at once. Each coroutine sets the flags and waits a clip length in real time, so it still
 * finishes when the time scale is zero. It then invokes the callback and flips fadeState; FadeOut
 * also deactivates the object at the end.
 */
using UnityEngine;
using System.Collections;

public delegate void FadeCompleteDelegate();

public class Fader : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Animator animationPlayer;

    [SerializeField]
    private AnimationClip fadeOutAnimation;

    [SerializeField]
    private AnimationClip fadeInAnimation;

    [SerializeField]
    private float timeBeforeFade = 1.0f;

    /// <summary>
    /// Starts as FadeOut, so the first call that does anything is FadeIn.
    /// </summary>
    private eFadeState fadeState = eFadeState.FadeOut;

    #endregion

    #region Methods

    void OnEnable()
    {
        // Clears both flags on every enable so the Animator starts with neither fade requested.
        animationPlayer.SetBool("FadeOut", false);
        animationPlayer.SetBool("FadeIn", false);
    }

    public IEnumerator FadeIn(FadeCompleteDelegate onFadeComplete = null)
    {
        if(fadeState == eFadeState.FadeOut)
        {
            // Activates the object first, because FadeOut leaves it inactive.
            gameObject.SetActive(true);
            animationPlayer.SetBool("FadeOut", false);
            animationPlayer.SetBool("FadeIn", true);
            yield return new WaitForSecondsRealtime(fadeOutAnimation.length);
            if (onFadeComplete != null)
            {
                onFadeComplete();
            }
            fadeState = eFadeState.FadeIn;
        }
    }

    public IEnumerator FadeOut(FadeCompleteDelegate onFadeComplete = null)
    {
        if (fadeState == eFadeState.FadeIn)
        {
            animationPlayer.SetBool("FadeOut", true);
            animationPlayer.SetBool("FadeIn", false);
            yield return new WaitForSecondsRealtime(fadeInAnimation.length);
            if (onFadeComplete != null)
            {
                onFadeComplete();
            }
            fadeState = eFadeState.FadeOut;
            gameObject.SetActive(false);
        }
    }

    #endregion
}
