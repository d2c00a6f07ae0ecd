/*
 * Replays the configured animation through GameAnimation after random waits. Each wait is drawn
 * between the minimum and maximum seconds, and elapsed time builds up each frame. When the elapsed
 * time passes the wait, the animation plays and a new wait is drawn. Enabling the component
 * restarts the timer.
 */
using UnityEngine;

public class RandomAnimation : MonoBehaviour
{
    #region Serialized Private Data Members

    [Header ("Animation")]
    [SerializeField]
    private GameAnimation gameAnimator;

    [SerializeField]
    private eAnimations playAnimation;

    #endregion

    #region Private Data Members

    private float currentTime;
    private float timeToNextAnimation;

    [SerializeField]
    private float minimumTimeToNextAnimation = 1.0f;

    [SerializeField]
    private float maximumTimeToNextAnimation = 3.0f;

    #endregion

    #region MonoBehaviour

    private void OnEnable()
    {
        this.timeToNextAnimation = Random.Range(this.minimumTimeToNextAnimation, this.maximumTimeToNextAnimation);

        this.currentTime = 0;
    }

    private void Update()
    {
        this.currentTime += Time.deltaTime;

        // With min 1 and max 3, a draw of 2.4 fires once more than 2.4 scaled seconds have built
        // up; a time scale of 0 stalls the timer.
        if (this.currentTime > this.timeToNextAnimation)
        {
            this.gameAnimator.PlayAnimation(this.playAnimation, 1.0f, 0);

            this.timeToNextAnimation = Random.Range(this.minimumTimeToNextAnimation, this.maximumTimeToNextAnimation);
            this.currentTime = 0.0f;
        }

    }

    #endregion
}
