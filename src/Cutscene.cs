/*
 * Plays a Spine cutscene under this object. Play slows global time to a configured scale, takes an
 * object from the factory and parents it here, picks the skin for the selected character, shows
 * the overlay and starts a single non-looping animation. When Spine reports the animation
 * complete, a handler only arms the end flag. The cutscene actually ends on a later touch that
 * begins in Update: the end event fires, the graphic and overlay are hidden, and time scale
 * returns to 1. With shouldJumpToEnd set, only the end event fires and nothing else changes.
 */
using I2.Loc;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Cutscene : MonoBehaviour
{
    #region Serialized Private Data Members

    [SerializeField]
    private string animationToPlay;

    [SerializeField]
    private UnityEvent onCutsceneEndEvent;

    [SerializeField]
    private UnityEvent onPlayEvent;

    [SerializeField]
    private CharacterSpecificSkin[] cutsceneSkins;

    [SerializeField]
    private float timescaleDuringCutscene;

    [SerializeField]
    private Image fadeOverlay;

    #endregion

    #region Private Data Members

    private SkeletonGraphic cutsceneGraphic;

    private bool canEndCutscene;

    #endregion

    #region MonoBehaviour

    private void Update()
    {
        int touchcount = 0;
        for (int i = 0; i < Input.touches.Length; i++)
        {
            if (Input.touches[i].phase == TouchPhase.Began && Input.touches[i].phase != TouchPhase.Canceled)
            {
                touchcount += 1;
            }
        }
        // Any touch that begins this frame tries to end the cutscene, but EndCutscene ignores it
        // until the animation has completed, so early taps do nothing.
        if (touchcount > 0)
        {
            EndCutscene();
        }
    }

    #endregion

    #region Public Methods

    public void Play(eFactoryObjects cutscene, bool shouldJumpToEnd)
    {
        if (shouldJumpToEnd)
        {
            onCutsceneEndEvent.Invoke();
            return;
        }

        Time.timeScale = timescaleDuringCutscene;

        GameObject go = FactoryDatabase.Instance.RequestObjectFromFactory(cutscene, true);
        go.transform.SetParent(this.transform, false);

        this.cutsceneGraphic = go.GetComponentInChildren<SkeletonGraphic>();
        this.cutsceneGraphic.enabled = true;

        // The first entry whose character matches wins; with no match the skeleton keeps its
        // current skin.
        foreach (CharacterSpecificSkin skin in cutsceneSkins)
        {
            if (skin.character == GameManager.SelectedCharacter)
            {
                this.cutsceneGraphic.Skeleton.SetSkin(skin.characterSkin);
                break;
            }
        }

        this.onPlayEvent.Invoke();

        // The handler is subscribed before the animation starts and removed again in EndCutscene.
        this.cutsceneGraphic.AnimationState.Complete += OnCutsceneEnd;
        this.cutsceneGraphic.AnimationState.SetAnimation(0, this.animationToPlay, false);

        this.fadeOverlay.enabled = true;

        
    }

    #endregion

    #region Private Methods

    private void OnCutsceneEnd(Spine.TrackEntry entry)
    {
        this.canEndCutscene = true;
    }

    public void EndCutscene ()
    {
        if (this.canEndCutscene)
        {
            this.onCutsceneEndEvent.Invoke();

            this.cutsceneGraphic.enabled = false;

            this.cutsceneGraphic.AnimationState.Complete -= OnCutsceneEnd;

            this.fadeOverlay.enabled = false;

            // Resets to normal speed whatever the time scale was before Play.
            Time.timeScale = 1.0f;

            this.canEndCutscene = false;
        }
    }

    #endregion
}
