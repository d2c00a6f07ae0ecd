/*
 * Inspector holder for a level's countdown, entry, end and lose animation clips, exposed as
 * read-only properties; nothing here plays them.
 */
using UnityEngine;

public class LevelAnimations : MonoBehaviour
{
    [SerializeField] private AnimationClip countdownAnimation;
    [SerializeField] private AnimationClip entryAnimation;
    [SerializeField] private AnimationClip endAnimation;
    /// <summary>
    /// Assigned only in the inspector; any clip left empty is returned as null.
    /// </summary>
    [SerializeField] private AnimationClip loseAnimation;

    #region Properties
    public AnimationClip CountdownAnimation
    {
        get { return countdownAnimation; }
    }

    public AnimationClip EntryAnimation
    {
        get { return entryAnimation; }
    }
    
    public AnimationClip EndAnimation
    {
        get { return endAnimation; }
    }

    public AnimationClip LoseAnimation
    {
        get { return loseAnimation; }
    }
    #endregion
}
