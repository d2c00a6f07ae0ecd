/*
 * Base for screens that slide in and out by playing four animation clips on one Animation
 * component. The virtual hooks manage buttonLock: it is set when a slide-in or slide-out starts
 * and cleared when either one ends, so subclasses can ignore clicks mid-slide. A subclass that
 * overrides a hook must call the base to keep the lock working.
 */
using UnityEngine;

public class SlideableUIController : MonoBehaviour 
{
    /// <summary>
    /// True between a slide start hook and the matching end hook; subclasses check it before
    /// handling input.
    /// </summary>
    protected bool buttonLock;

    [SerializeField]
    private Animation animationComponent;

    [SerializeField]
    private AnimationClip slideInRightAnimation;

    [SerializeField]
    private AnimationClip slideOutRightAnimation;

    [SerializeField]
    private AnimationClip slideInLeftAnimation;

    [SerializeField]
    private AnimationClip slideOutLeftAnimation;

    [SerializeField]
    protected SoundPlayer soundPlayer;

	public System.Action onSlideStart = null;
	public System.Action onSlideEnd = null;

    #region Properties

    public bool ButtonLock
    {
        get
        {
            return buttonLock;
        }
    }

    public Animation AnimationComponent
    {
        get
        {
            return animationComponent;
        }
    }

    #endregion Properties

    public void PlaySlideInRightAnimation()
    {
        // Setting clip before Play makes Play run that clip, replacing whichever slide was set
        // before.
        animationComponent.clip = slideInRightAnimation;
        animationComponent.Play();
    }

    public void PlaySlideOutRightAnimation()
    {
        animationComponent.clip = slideOutRightAnimation;
        animationComponent.Play();
    }

    public void PlaySlideInLeftAnimation()
    {
        animationComponent.clip = slideInLeftAnimation;
        animationComponent.Play();
    }

    public void PlaySlideOutLeftAnimation()
    {
        animationComponent.clip = slideOutLeftAnimation;
        animationComponent.Play();
    }

    public void PlayOneShot(eSoundTypes sound)
    {
        soundPlayer.Play(sound);
    }

    public virtual void OnSlideInAnimationStart()
    {
        buttonLock = true;
    }

    public virtual void OnSlideOutAnimationStart()
    {
        buttonLock = true;
    }

    /// <summary>
    /// Empty by default; subclasses use it for work tied to the bounce point of a slide-out.
    /// </summary>
    public virtual void OnSlideOutBounce()
    {

    }

    public virtual void OnSlideInAnimationEnd()
    {
        buttonLock = false;
    }

    public virtual void OnSlideOutAnimationEnd()
    {
        buttonLock = false;
    }
}
