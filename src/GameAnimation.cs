using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// This is a serializable class to define the properties of a specific animation.  There are a list of these
/// defined on the GameAnimation component for each animated object.
/// </summary>
[System.Serializable]
public class AnimationParameters
{
	#region Member Variables

    [SerializeField]
    /// <summary>
    /// Defines the type of animation
    /// </summary>
    private eAnimations type;

    [SerializeField]
    /// <summary>
    /// Defines the animation to play on a track in addition to this animation after the mix duration
    /// </summary>
    private eAnimations additiveAnimationType = eAnimations.Stop;

    [SerializeField]
    [SpineAnimation]
    /// <summary>
    /// Animation name as represented in the Spine artwork file.  This value is used when setting the
    /// animation.  You can play one shot animations that end by setting loop to false.
    /// </summary>
    private string name = string.Empty;

    [SerializeField]
    /// <summary>
    /// Indicate if a one shot animation should only play once.  Loop animations should have loop = yes
    /// </summary>
    private bool loop = true;

    [SerializeField]
    /// <summary>
    /// The animation track to play an animation on.  Generally, animations run on track zero as the main character 
    /// animation.
    /// </summary>
    private int track;

    [SerializeField]
    /// <summary>
    /// The amount of time in seconds to blend this animation into the current animation in progress. 
    /// </summary>
    private float mixDuration;

    [SerializeField]
    /// <summary>
    /// An animation speed scaling factor where one is normal speed.  Greater than one will fast forward the animation.
    /// </summary>
    private float animationSpeed = 1f;

    [SerializeField]
    /// <summary>
    /// A list of callback delegates to be invoked when this animation completes
    /// </summary>
    private List<SpineEventDelegate> onAnimationComplete = new List<SpineEventDelegate>();

    #endregion

    #region Properties

    /// <summary>
    /// Get and set animation type with accessor methods
    /// </summary>
    public eAnimations Type
    {
        get { return this.type; }
        set { this.type = value; }
    }

    /// <summary>
    /// Get and set the animation name strings
    /// </summary>
    /// <returns></returns>
    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    /// <summary>
    /// Get and set the additive animation type with accessor methods
    /// </summary>
    public eAnimations AdditiveAnimationType
    {
        get { return this.additiveAnimationType; }
        set { this.additiveAnimationType = value; }
    }

    /// <summary>
    /// Get and set the loop boolean with accessor methods
    /// </summary>
    public bool Loop
    {
        get { return this.loop; }
        set { this.loop = value; }
    }

    public int Track
    {
        get { return this.track; }
        set { this.track = value; }
    }

    public float MixDuration
    {
        get { return this.mixDuration; }
        set { this.mixDuration = value; }
    }

    public float AnimationSpeed
    {
        get { return this.animationSpeed; }
        set { this.animationSpeed = value; }
    }

    public List<SpineEventDelegate> OnAnimationComplete
    {
        get { return this.onAnimationComplete; }
        set { this.onAnimationComplete = value; }
    }

    #endregion
}

/// <summary>
/// Plays AudioSource each time a Spine event with this name fires on the GameAnimation that holds
/// it.
/// </summary>
[System.Serializable]
public class SFXEventList
{
    #region Properties

    [SerializeField]
    [SpineEvent]
    private string name;

    [SerializeField]
    private AudioSource audioSource;

    #endregion

    #region Properties

    public string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    public AudioSource AudioSource
    {
        get { return this.audioSource; }
        set { this.audioSource = value; }
    }

    #endregion
}

/// <summary>
/// When PlayAnimation moves from FromState to ToState, this mix replaces the target animation's own
/// mix duration.
/// </summary>
[System.Serializable]
public class MixDurationOverrides
{
    #region Member Variables

    [SerializeField]
    private eAnimations fromState;

    [SerializeField]
    private eAnimations toState;

    [SerializeField]
    private float mixDuration;

    #endregion

    #region Properties

    public eAnimations FromState
    {
        get { return this.fromState; }
        set { this.fromState = value; }
    }

    public eAnimations ToState
    {
        get { return this.toState; }
        set { this.toState = value; }
    }

    public float MixDuration
    {
        get { return this.mixDuration; }
        set { this.mixDuration = value; }
    }

    #endregion
}

internal class SpineEventCallbackInfo
{
    #region Member Variables

    [SerializeField]
    private SpineEventDelegate callbackFunction;

    [SerializeField]
    private string spineEventName = string.Empty;

    #endregion

    #region Properties

    public string SpineEventName
    {
        get { return this.spineEventName; }
        set { this.spineEventName = value; }
    }

    public SpineEventDelegate CallbackFunction
    {
        get { return this.callbackFunction; }
        set { this.callbackFunction = value; }
    }

    #endregion
}

/// <summary>
/// This component animates a rendered object based on a list of animation properties where the current animation state 
/// defines the animation to play.
/// </summary>
public class GameAnimation : MonoBehaviour
{
    #region Serialized Member Variables

    [Header ("Animation")]
    
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    [SerializeField]
    private MeshRenderer animationMeshRenderer;

    [Header("Animation properties")]
    [SerializeField]
    private List<AnimationParameters> animationProperties = new List<AnimationParameters>();

    [SerializeField]
    private List<MixDurationOverrides> animMixDurationOverrides = new List<MixDurationOverrides>();

    [Header("Audio events")]
    [SerializeField]
    private List<SFXEventList> sfxTriggers = new List<SFXEventList>();

    #endregion

    #region Member Variables

    [SerializeField]
    private eAnimations currentAnim;

    #endregion

    #region Private Data Members

    private AnimationParameters[] animProperties = new AnimationParameters[NumTypes];

    private List<SpineEventCallbackInfo> spineCallbacks = new List<SpineEventCallbackInfo>();

    public eAnimations CurrentAnim
    {
        get
        {
            return currentAnim;
        }

        set
        {
            currentAnim = value;
        }
    }

    public MeshRenderer AnimationMeshRenderer
    {
        get
        {
            return this.animationMeshRenderer;
        }
    }

    #endregion

    #region MonoBehaviour Methods

    void Awake()
    {
        // The table is indexed by the integer value of eAnimations and sized by the number of enum
        // names. Every value used with this component must therefore lie between 0 and that count
        // minus 1.
        for (int i = 0; i < animProperties.Length; ++i)
        {
            eAnimations number = (eAnimations)i;

            AnimationParameters properties = GetAnimProperties(number);
            // Unconfigured types get a blank entry with an empty name. PlayAnimation then returns
            // false for them instead of failing on null.
            animProperties[i] = new AnimationParameters();

            if (properties != null)
            {
                // When several entries share a type, the first one in animationProperties is used.
                animProperties[i] = properties;
            }
        }        
    }

    void Start()
    {
        // Both callbacks are attached once. Callbacks and sound triggers only run while this
        // GameObject is active itself.
        skeletonAnimation.AnimationState.Event += HandleEvent;
        skeletonAnimation.state.Complete +=HandleCompleteEvent;
    }

    /// <summary>
    /// Unity called method invoked when the game object this component is attached to becomes visible.
    /// </summary>
    void OnBecameVisible()
    {
        skeletonAnimation.enabled = true;
    }

    /// <summary>
    /// Unity called method invoked when the game object this component is attached to becomes invisible.
    /// </summary>
    void OnBecameInvisible()
    {
        // While disabled the skeleton is not updated, so animations pause off screen and resume
        // from the same point.
        skeletonAnimation.enabled = false;
    }

    #endregion

    #region Public API Methods

    /// <summary>
    /// Answers the current animation being played for this game object.
    /// </summary>
    /// <returns></returns>
    public eAnimations GetAnimationState()
    {
        return currentAnim;
    }

    /// <summary>
    /// Stop the specified animation.  Find the animation track and name in the properties list and stop the animation
    /// on a track with a mix emptying the track.
    /// 
    /// If the specified animation is set to track -1 then it will stop all animations.
    /// </summary>
    public bool StopAnimation(eAnimations anim, float mixOverride = -1)
    {
        int animNumber = (int)anim;

        float mixDelay = animProperties[animNumber].MixDuration;
        // The default of -1 means the animation's own mix duration is used. Any value of 0 or more
        // replaces it.
        if (mixOverride >= 0)
        {
            mixDelay = mixOverride;
        }

        return this.StopAnimation(animProperties[animNumber].Track, mixDelay);
    }

    public bool StopAllAnimations()
    {
        return this.StopAnimation(-1, 0);
    }

    /// <summary>
    /// Play the specified animation on the specified animation state controller with the associated mix duration value
    /// from the animation properties list.
    /// </summary>
    /// <param name="anim">Animation enumeration value to use as an index into an animation properties list.</param>
    /// <param name="timeScale">Animation speed scale factor.  1 = t is normal animation speed.</param>
    /// <param name="startFrame">Animation start position or frame number (not milliseconds)</param>
    public bool PlayAnimation(eAnimations anim, float timeScale = 1.0f, int startFrame = 0)
    {
        bool success = false;

        // Index into animation properties list
        int animNumber = (int)anim;


        // This check comes first, so eAnimations.None must have a non-empty name configured for
        // the stop below to be reached.
        if (animProperties[animNumber].Name == string.Empty)
        {
            return false;
        }

        // If animation == eAnimations.None then stop all animations
        if (anim == eAnimations.None)
        {
            // Stopping every track also resets currentAnim to None.
            success = this.StopAnimation(-1, 0);
        }
        else
        {
            float mixDuration = animProperties[animNumber].MixDuration;

            // currentAnim holds the last track 0 animation. The first override whose from/to pair
            // matches that and the new animation wins.
            for (int i = 0; i < this.animMixDurationOverrides.Count; ++i)
            {
                if (this.currentAnim == this.animMixDurationOverrides[i].FromState
                    && anim == this.animMixDurationOverrides[i].ToState)
                {
                    mixDuration = this.animMixDurationOverrides[i].MixDuration;
                    break;
                }
            }

            // attempt to set the animation on the state machine
            success = SetAnimation(animProperties[animNumber].Name,
                                          animProperties[animNumber].Loop, animProperties[animNumber].Track,
                                          mixDuration,
                                          animProperties[animNumber].AnimationSpeed * timeScale, startFrame);

            // Check to make sure we have set the animation to indicate an additive animation
            if (animProperties[animNumber].AdditiveAnimationType == eAnimations.Stop)
            {
                // With no additive animation, track 1 is emptied at once, unless this animation
                // itself plays there.
                if (animProperties[animNumber].Track != 1)
                {
                    this.StopAnimation(1, 0);
                }
            }
            else
            {
                // The additive animation plays with the same speed and start frame. It runs before
                // currentAnim is updated, so its override lookup still sees the previous
                // animation.
                this.PlayAnimation(animProperties[animNumber].AdditiveAnimationType, timeScale, startFrame);
            }

            // Only track 0 animations become currentAnim. Additive tracks leave it unchanged.
            if (animProperties[animNumber].Track == 0)
            {
                this.currentAnim = anim;
            }
        }

        return success;
    }

    /// <summary>
    /// Add a specific animation trigger to invoke a callback when the animation completes.
    /// </summary>
    public void AddOnAnimationCompleteCallback(eAnimations anim, SpineEventDelegate callbackFunction)
    {
        int animNumber = (int)anim;

        // Add the delegate to the list
        animProperties[animNumber].OnAnimationComplete.Add(callbackFunction);
    }

    /// <summary>
    /// Remove all callback triggers from an animation.
    /// </summary>
    public void RemoveAllOnAnimationCompleteCallbacks(eAnimations anim)
    {
        int animNumber = (int)anim;

        animProperties[animNumber].OnAnimationComplete.Clear();
    }

    /// <summary>
    /// Remove a specific call back delegate from an animation.
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="callbackFunction"></param>
    public bool RemoveOnAnimationCompleteCallback(eAnimations anim, SpineEventDelegate callbackFunction)
    {
        int animNumber = (int)anim;

        // Iterate trough all stored delegates and check for one matching the parameter delegate
        for (int i = 0; i < animProperties[animNumber].OnAnimationComplete.Count; ++i)
        {
            // Only the first matching delegate is removed. A delegate added twice stays registered
            // once.
            if (animProperties[animNumber].OnAnimationComplete[i] == callbackFunction)
            {
                animProperties[animNumber].OnAnimationComplete.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Add a specific event name trigger to invoke a callback when an animation sends the event.
    /// </summary>
    public void AddSpineEventCallback(string spineEventName, SpineEventDelegate callbackFunction)
    {
        // Cache a new event information structure to indicate a specific event to use as a trigger
        // and the callback function
        SpineEventCallbackInfo callbackInfo = new SpineEventCallbackInfo();
        
        // set the callback delegate
        callbackInfo.CallbackFunction = callbackFunction;

        // Set the SPINE event name
        callbackInfo.SpineEventName = spineEventName;

        // Add to the list for scanning on complete or change            
        this.spineCallbacks.Add(callbackInfo);
    }

    /// <summary>
    /// Remove all Spine event triggers
    /// </summary>
    public void RemoveAllSpineEventCallbacks()
    {
        this.spineCallbacks.Clear();
    }

    /// <summary>
    /// Remove a specific Spine event call back delegate
    /// </summary>
    /// <param name="spineEventName"></param>
    public bool RemoveSpineEventCallback(string spineEventName)
    {
        for (int i = 0; i < this.spineCallbacks.Count; ++i)
        {
            // Check to see if the stored event name matches the parameter
            if (this.spineCallbacks[i].SpineEventName == spineEventName)
            {
                // Only the first entry with this name is removed, even when several callbacks
                // listen for it.
                this.spineCallbacks.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Get the duration of the specified animation (an enumeration value cast to int as an index
    /// into the animation list).  This is an expensive call so use wisely.
    /// </summary>
    /// <param name="animNumber">Enumeration cast to int as an index into the animation list</param>
    public float GetAnimationDuration(eAnimations anim)
    {
        int animNumber = (int)anim;

        string name = animProperties[animNumber].Name;
        return GetAnimationDuration(name);
    }

    /// <summary>
    /// Get the number of frames in an animation based on its duration and 30 frames per second.
    /// </summary>
    /// <param name="animNumber">Enumeration cast to int as an index into the animation list</param>
    public int GetAnimationFrameCount(eAnimations anim)
    {
        float duration = GetAnimationDuration(anim);

        // Truncates at 30 frames per second. A 1.25 s animation gives 37.5, returned as 37.
        return (int)(duration * 30);
    }

    /// <summary>
    /// Set whether the skeleton is flipped along the X axis.
    /// </summary>
    /// <param name="should">True or false indicating if the game object should be flipped around the X axis</param>
    public void FlipX(bool should)
    {
        skeletonAnimation.Skeleton.flipX = should;
    }

    /// <summary>
    /// A method to check if the current animation is complete.  Answers true if it is still playing.
    /// </summary>
    public bool IsPlaying()
    {
        // Only track 0 is checked, so additive tracks still running do not count. A track 0 that
        // has never played has no entry and counts as not playing.
        TrackEntry current = skeletonAnimation.AnimationState.GetCurrent(0);
        return current != null && !current.IsComplete;
    }

    #endregion

    #region Internal (non-API) Methods

    /// <summary>
    /// Get the duration of the named animation.  This is an expensive call so use wisely.
    /// </summary>
    /// <param name="name">The name of the animation to find the duration.</param>
    private float GetAnimationDuration(string name)
    {
        Spine.Animation anim = skeletonAnimation.Skeleton.data.FindAnimation(name);

        if (anim == null)
        {
            Debug.LogError("Failed to find animation " + name + " for GetAnimationDuration()");
            return 0;
        }
        else
        {
            return anim.Duration;
        }
    }

    /// <summary>
    /// Look up fields for stored animation state and track and stop an animation on a track by track name.
    /// If the track index is -1 then it will stop all animations.  The animations are completed (mixed) over
    /// the mix duration.
    /// </summary>
    /// <param name="trackIndex"></param>
    /// <param name="mixDuration"></param>
    private bool StopAnimation(int trackIndex, float mixDuration)
    {
        if (skeletonAnimation.AnimationState == null)
        {
            Debug.LogError("m_spineAnimationState is null in StopAnimation()");
            return false;
        }

        // Specifying a -1 as the track index will stop all animations.  This is also the value
        // that is used for unused tracks
        if (trackIndex < 0)
        {
            // Every track the state currently holds is emptied over the same mix duration.
            for (int i = 0; i < skeletonAnimation.AnimationState.Tracks.Count; ++i)
            {
                skeletonAnimation.AnimationState.SetEmptyAnimation(i, mixDuration);
            }
        }
        else
        {
            skeletonAnimation.AnimationState.SetEmptyAnimation(trackIndex, mixDuration);
        }
        
        // Both stop-all (-1) and track 0 clear currentAnim. Other tracks leave it alone.
        if (trackIndex <= 0)
        {
            this.currentAnim = eAnimations.None;
        }

        return true;
    }

    /// <summary>
    /// Play the named animation on the specified track setting loop and mix duration values.
    /// See documentation on animation state in Spine documentation.
    /// </summary>
    /// <param name="anim"></param>
    /// <param name="loop"></param>
    /// <param name="trackIndex"></param>
    /// <param name="mixDuration"></param>
    private bool SetAnimation(string anim, bool loop, int trackIndex, float mixDuration, float timeScale, int startFrame)
    {
        if (skeletonAnimation.AnimationState == null || skeletonAnimation.Skeleton == null)
        {
            Debug.LogError("m_spineAnimationState or m_skeleton is null in SetAnimation()");
            return false;
        }

        // returns the track entry which you could use to set mix, time scale and other attributes of the animation 
        TrackEntry trackEntry = skeletonAnimation.AnimationState.SetAnimation(trackIndex, anim, loop);
        if (trackEntry == null)
        {
            Debug.LogError("Failed to SetAnimation for " + anim);
            return false;
        }
        else
        {
            trackEntry.mixDuration = mixDuration;

            // Apply time scale
            trackEntry.timeScale = timeScale;

            // Complex Animation specific - compute the start frame
            if (startFrame != 0)
            {
                float duration = this.GetAnimationDuration(anim);
                // fps holds the frame count at 30 frames per second. A 2 s animation gives 60, and
                // startFrame 45 starts at 1.5 s.
                float fps = duration * 30.0f;
                float positionInSeconds = startFrame / 30.0f;

                if (startFrame > fps)
                {
                    Debug.LogError("WARNING:  you are trying to play frame " + startFrame + " for animation " + gameObject.name + " when only " + fps + " frames exist!");
                }

                // A start frame past the end is only logged. The track time is still set.
                trackEntry.TrackTime = positionInSeconds;
            }
        }

        return true;
    }

    /// <summary>
    /// Callback method (Spine Animation Complete delegate) invoked when an animation completes.
    /// This method scans stored callbacks added by the user and invokes them by calling system
    /// defined delegates.
    /// </summary>
    private void HandleCompleteEvent(TrackEntry animState)
    {
        if (this.gameObject.activeSelf)
        {
            // Callbacks are chosen by currentAnim, not by the track that completed, so a finishing
            // track 1 animation runs the callbacks of the current track 0 animation.
            int index = (int)currentAnim;

            for (int i = 0; i < animProperties[index].OnAnimationComplete.Count; ++i)
            {
                // Invoke the delegate / callback method
                if (animProperties[index].OnAnimationComplete[i] != null)
                {
                    animProperties[index].OnAnimationComplete[i].Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Callback method for Spine Event delegate.  This method will check to see if the string format of
    /// the event name matches a user added callback trigger for the event and will invoke it.
    /// </summary>
    private void HandleEvent(TrackEntry trackEntry, Spine.Event spineEvent)
    {
        if (this.gameObject.activeSelf)
        {
            // Every entry with a matching name runs, so several callbacks can share one event
            // name.
            for (int i = 0; i < spineCallbacks.Count; ++i)
            {
                // Check to see if it is one that we are looking for
                if (spineEvent.Data.Name == spineCallbacks[i].SpineEventName
                    && spineCallbacks[i].CallbackFunction != null)
                {
                    // Invoke the delegate
                    spineCallbacks[i].CallbackFunction.Invoke();
                }
            }

            // Sound triggers match on event name too, so one Spine event can fire callbacks and
            // sounds together.
            for (int i = 0; i < this.sfxTriggers.Count; i++)
            {
                if (spineEvent.Data.Name == sfxTriggers[i].Name)
                {
                    sfxTriggers[i].AudioSource.Play();
                }
            }
        }
    }

    /// <summary>
    /// Get an animation parameter value based on the enumeration value
    /// </summary>
    private AnimationParameters GetAnimProperties(eAnimations anim)
    {
        // Search the property list for this animation
        for (int i = 0; i < animationProperties.Count; i++)
        {
            // Returns the first entry of this type. Null means the type is not configured.
            if (animationProperties[i].Type == anim)
            {
                return animationProperties[i];
            }
        }

        return null;
    }
    #endregion

    #region Static Data Members
    /// <summary>
    /// Answers a static constant defining the type of animation this array will hold
    /// </summary>
    private readonly static int NumTypes = System.Enum.GetNames(typeof(eAnimations)).Length;
    #endregion // Static Data Members


}
