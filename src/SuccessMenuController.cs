/*
 * Runs the level-complete screen as a tally of enemies, coins and time. Callers pass the results
 * and goals with ProvideScoringData and the goals already earned with ProvidePreviousState, then
 * StartAnimation plays the enter clip. StartTextAnimations begins the tally, and ChangeStage
 * resets per-stage state for Enemies, Coins, Time and Complete. Each frame, Update counts the
 * current value up from zero using interpolationAmount. When a goal not earned before is reached,
 * it plays that goal's emblem and special clips. The navigation buttons do nothing until the
 * Complete stage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Interpolates the text values and provides feedback to the user about their high scores
public class SuccessMenuController : MonoBehaviour
{
    /// <summary>
    /// Only Complete unlocks the navigation buttons and triggers the closing fanfare; None is the
    /// state before the tally starts.
    /// </summary>
    private enum eAnimationStage
    {
        None = 0,
        Enemies,
        Coins,
        Time,
        Complete
    }

    /// <summary>
    /// Override queues a clip to play after the others stop, while Blend fades it in alongside
    /// whatever is playing.
    /// </summary>
    public enum eAnimationType
    {
        Override = 0,
        Blend
    }
    
    [Serializable]
    class AnimationData
    {
        public AnimationClip clip;
        public eAnimationType type;
    }
    
    [Serializable]
    class TextAnimation
    {
        public UnityEngine.UI.Text text;
        public AnimationData enterAnimation;
        public AnimationData specialAnimation;
    }

    [SerializeField, Header("References")]
    Animation player;
	[SerializeField]
    Canvas canvas;
    
    [SerializeField, Header("Animations")]
    AnimationData enterAnimation;
    [SerializeField]
    TextAnimation enemiesBashed;
    [SerializeField]
    TextAnimation coins;
    [SerializeField]
    TextAnimation time;
    [SerializeField]
    AnimationData[] emblems;
    
    /// <summary>
    /// Stored as a string so the inspector can list enum names. ExplosionParticle parses it, and
    /// Enum.Parse throws ArgumentException if the string no longer names a member.
    /// </summary>
    [SerializeField, StringAsEnum(typeof(eFactoryObjects))]
    private string explosionParticle = eFactoryObjects.FanfareExplosionEffect.ToString();

    [SerializeField]
    float speedUp = 1.5f;
    [SerializeField]
    SoundPlayer coinSoundPlayer;
    [SerializeField]
    SoundPlayer defaultSoundPlayer;
    [SerializeField]
    SoundPlayer scoreTallySoundPlayer;
    [SerializeField]
    SoundPlayer emblemSoundPlayer;
    [SerializeField]
    float interpolationAmount;
    [SerializeField]
    CanvasGroup[] emblemCanvasGroups;
    [SerializeField]
    Transform[] fireworkLocations;
    [SerializeField]
    RectTransform rectTransform;
    [SerializeField]
    SuccessScreenTutorialController     successTutorialController;
    [SerializeField]
    CoinCountController coinCountController;

    /// <summary>
    /// Makes each stage's goal check, or the Complete fanfare, fire at most once until ChangeStage
    /// clears it.
    /// </summary>
    private bool playedCompletionAnimation = false;
    private eAnimationStage currentStage;
    private ScoringCriteria criteria;
    private LevelScoringData scoringData;
    /// <summary>
    /// Indexed by eScoringCriteria. True means the goal was earned before this run, so its emblem
    /// is shown at once and not animated again.
    /// </summary>
    private bool[] previousLevelState;

    public eFactoryObjects ExplosionParticle
    {
        get
        {
            return (eFactoryObjects)Enum.Parse(typeof(eFactoryObjects), explosionParticle);
        }
    }

    void Awake()
    {
        currentStage = eAnimationStage.None;
        // Camera.main returns the first enabled camera tagged MainCamera, and the canvas renders
        // through it.
        canvas.worldCamera = Camera.main;
    }

    void OnEnable()
    {
        // Hides every emblem each time the screen is enabled, so ProvidePreviousState must run
        // after enabling or its reveals are undone.
        for (int i = 0; i < emblemCanvasGroups.Length; ++i)
        {
            emblemCanvasGroups[i].alpha = 0.0f;
        }
    }

    void Update()
    {
        // Escape goes through the same checks as the continue button, so OnContinue returns early
        // until the Complete stage.
        if(Input.GetKeyDown(KeyCode.Escape) == true)
        {
            OnContinue();
        }
        if(currentStage == eAnimationStage.Enemies)
        {
            // Mathf.Lerp clamps the fraction to 0–1, so the shown count never passes the real one.
            // With 12 enemies and a fraction of 0.5, the text reads 6 over the goal.
            int collectedEnemies = (int)Mathf.RoundToInt(Mathf.Lerp(0, scoringData.DefeatedEnemiesCount, interpolationAmount));
            enemiesBashed.text.text = string.Format("{0}/{1}", collectedEnemies, criteria.EnemyGoal);

            // The goal check fires as soon as the displayed count reaches the goal, partway
            // through counting. Emblems and previousLevelState are both indexed by
            // eScoringCriteria, so their order must match that enum.
            if(collectedEnemies >= criteria.EnemyGoal && !playedCompletionAnimation)
            {
                if(!previousLevelState[(int)eScoringCriteria.EnemiesBashed])
                {
                    //Play the emblem & star animation if the criteria has been met, and if it is a new high score
                    Play(emblems[(int)eScoringCriteria.EnemiesBashed]);
                    Play(enemiesBashed.specialAnimation);
                }

                playedCompletionAnimation = true;
            }
        }
        else if(currentStage == eAnimationStage.Coins)
        {
            int totalCoins = (int)Mathf.RoundToInt(Mathf.Lerp(0, scoringData.CollectedCoinCount, interpolationAmount));
            coins.text.text = string.Format("{0}/{1}", totalCoins, criteria.CoinGoal);
            int playerCoins = GameManager.GetMainPlayer().GetPlayerProfile().GetData().CoinsCollected - scoringData.CollectedCoinCount;
            // Called on every frame of this stage with the level's full coin count, not the
            // counted-up value.
            coinCountController.OnCoinsRewarded(scoringData.CollectedCoinCount);

            if(totalCoins >= criteria.CoinGoal && !playedCompletionAnimation)
            {
                if(!previousLevelState[(int)eScoringCriteria.CoinsCollected])
                {
                    //Play the emblem & star animation if the criteria has been met, and if it is a new high score
                    Play(emblems[(int)eScoringCriteria.CoinsCollected]);
                    Play(coins.specialAnimation);
                }

                playedCompletionAnimation = true;
            }
        }
        else if(currentStage == eAnimationStage.Time)
        {
            float totalTime = Mathf.Lerp(0, scoringData.Time, interpolationAmount);
            time.text.text = string.Format("{0}/{1}", StringUtilities.ToTime(totalTime), StringUtilities.ToTime(criteria.TimeGoal));

            // Rounding both sides up compares whole seconds. With a goal of 60.0, the check passes
            // once the counted time goes above 59.0, because both sides then round to 60.
            if(Mathf.Ceil(totalTime) >= Mathf.Ceil(criteria.TimeGoal) && !playedCompletionAnimation)
            {
                if(!previousLevelState[(int)eScoringCriteria.Time])
                {
                    //Play the emblem & star animation if the criteria has been met, and if it is a new high score
                    Play(emblems[(int)eScoringCriteria.Time]);
                    Play(time.specialAnimation);
                }

                playedCompletionAnimation = true;
            }
        }
        else if(currentStage == eAnimationStage.Complete && !playedCompletionAnimation)
        {
            ExtraFanfare(scoringData.NewEmblemCount);
            playedCompletionAnimation = true;
        }
    }

    public void OnContinue()
    {
        // Ignored until the tally completes, and while a scene is loading. Otherwise the active
        // game mode is ended before level select loads, with the final screen first when
        // ShowFinalScreen holds.
        if (currentStage != eAnimationStage.Complete || LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.EndGame();
        }
        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.LEVEL;

        // check if we should show the final screen
        if (GameManager.ShowFinalScreen(GameManager.GetMainPlayer().GetPlayerProfile()))
        {
            FinalScreenMenuController.NextScene = eScene.LevelSelect;
            LevelManager.Instance.LoadLevel(eScene.FinalScreen);
        }
        else
        {
            LevelManager.Instance.LoadLevel(eScene.LevelSelect);
        }
    }

    public void OnGameRestart()
    {
        if (currentStage != eAnimationStage.Complete || LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        // Levels with no supported powerups reload their primary scene directly; the others go to
        // level select opened in the POWERUP state. When ShowFinalScreen holds, the same
        // destination becomes FinalScreenMenuController's next scene.
        LevelGameDatabaseEntry currentLevel = GameDatabase.Instance.GetLevel(GameManager.SelectedLevel);

        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.EndGame();
        }
        
        // check if we should show the final screen
        if (GameManager.ShowFinalScreen(GameManager.GetMainPlayer().GetPlayerProfile()))
        {
            // check if we should go directly back into the game (also need to make sure that we don't show powerups for the same level because of tournament play conflict)
            if (currentLevel.SupportedPowerups.Length == 0)
            {
                FinalScreenMenuController.NextScene = currentLevel.PrimaryScene;
            }
            else
            {
                FinalScreenMenuController.NextScene = eScene.LevelSelect;
                CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.POWERUP;
            }
            LevelManager.Instance.LoadLevel(eScene.FinalScreen);
        }
        else
        {
            // check if we should go directly back into the game
            if (currentLevel.SupportedPowerups.Length == 0)
            {
                LevelManager.Instance.LoadLevel(currentLevel.PrimaryScene);
            }
            else
            {
                CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.POWERUP;
                LevelManager.Instance.LoadLevel(eScene.LevelSelect);
            }
        }
    }

    public void OnAchievementButtonClicked()
    {
        if (currentStage != eAnimationStage.Complete || LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        // record Upsight milestone event and prepare billboard if the player has internet access
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Upsight.recordMilestoneEvent("enter_achievements");
            Upsight.prepareBillboard("enter_achievements");
        }
        AchievementDisplayController.Instance.ShowAchievements();
    }

    public void OnStoreButtonClicked()
    {
        if (currentStage != eAnimationStage.Complete || LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }
        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.EndGame();
        }
        // StoreMenuController's back button restores PreviousState, so leaving the store returns
        // to the level list.
        CommonLevelSelectUIController.PreviousState = CommonLevelSelectUIController.eLevelSelectState.LEVEL;
        LevelManager.Instance.LoadLevel(eScene.Store);
    }

    /// <summary>
    /// Must be called before the tally starts, since ChangeStage and Update read both values in
    /// every stage.
    /// </summary>
    public void ProvideScoringData(LevelScoringData scoringData, ScoringCriteria criteria)
    {
        this.criteria = criteria;
        this.scoringData = scoringData;
    }

    /// <summary>
    /// Each goal already earned has its emblem made fully visible at once. The states index
    /// emblemCanvasGroups directly, so that array must be at least as long.
    /// </summary>
    public void ProvidePreviousState(bool[] states)
    {
        previousLevelState = states;

        for (int i = 0; i < states.Length; ++i)
        {
            if(states[i])
            {
                emblemCanvasGroups[i].alpha = 1.0f;
            }
        }
    }

    public void StartAnimation()
    {
        Play(enterAnimation);
    }

    public void PlayOneShot(eSoundTypes sound)
    {
        emblemSoundPlayer.Play(sound);
    }

    #region Public methods used by animation events

        public bool IsSuccessScreenComplete()
        {
            return currentStage == eAnimationStage.Complete;
        }

    #endregion

    void StartTextAnimations()
    {
        // Entry point of the tally, moving from None to Enemies.
        ChangeStage(eAnimationStage.Enemies);
        //emblem SFX are played from emblemSoundPlayer so that we don't have to pause the other will playing SFX
    }

    /// <summary>
    /// Each stage change zeroes the fraction and re-arms the one-shot flag. The enemy and coin
    /// tally sounds play only when their count is above zero, while the time stage always plays its
    /// sound.
    /// </summary>
    void ChangeStage(eAnimationStage stage)
    {   
        currentStage = stage;
        interpolationAmount = 0;
        playedCompletionAnimation = false;

        if(stage == eAnimationStage.Enemies)
        {
            if (scoringData.DefeatedEnemiesCount > 0)
            {
                scoreTallySoundPlayer.Play(eSoundTypes.IncreaseScore);
            }
        	Play(enemiesBashed.enterAnimation);			
        }
        else if(stage == eAnimationStage.Coins)
        {
            if (scoringData.CollectedCoinCount > 0)
            {
                scoreTallySoundPlayer.Play(eSoundTypes.IncreaseScore);
                coinSoundPlayer.Play(eSoundTypes.GainMoney);
            }
        	Play(coins.enterAnimation);
        }
        else if(stage == eAnimationStage.Time)
        {
            scoreTallySoundPlayer.Play(eSoundTypes.IncreaseScore);
            Play(time.enterAnimation);
        }

    }

    /// <summary>
    /// Stops the most recent sounds started by the tally and coin players in ChangeStage.
    /// </summary>
    private void StopScoreTally()
    {
        scoreTallySoundPlayer.StopMostRecent();
        coinSoundPlayer.StopMostRecent();
    }

    /// <summary>
    /// Clips are played by name, so each AnimationData clip must also be added to the Animation
    /// component under that name.
    /// </summary>
    private void Play(AnimationData animation)
    {
        if(animation.type == eAnimationType.Override)
        {
            player.PlayQueued(animation.clip.name);
        }
        else
        {
            player.Blend(animation.clip.name);
        }   
    }

	#region Additional Fanfare
    private void ExtraFanfare(int emblemCount)
    {
        // On the first showing the tutorial plays instead of fireworks, and
        // SuccessScreenTutorialController sets and saves the shown flag. After that, fireworks
        // fire only when emblemCount is exactly 3.
        if (!GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasSuccessScreenBeenDisplayedOnce)
        {
            successTutorialController.PlayTutorial();
        }
        else
        {
            if (emblemCount == 3)
            {
                for (int i = 0; i < fireworkLocations.Length; ++i)
                {
                    // Fireworks start after one second and follow half a second apart: locations
                    // 0, 1 and 2 go off at 1.0, 1.5 and 2.0 seconds.
                    StartCoroutine(ExplosionTimer(i * 0.5f + 1.0f, fireworkLocations[i]));
                }
            }
        }
        
        // Analytics events are sent only for a selected level with network access. A boss game
        // mode takes precedence over a positive emblem count.
        if(GameManager.SelectedLevel != eGameDatabaseLevels.None && Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (GameManager.ActiveGameMode as BossGameMode != null)
            {
                Upsight.recordMilestoneEvent("defeat_boss");
                Upsight.prepareBillboard("defeat_boss");
            }
            else if (emblemCount > 0)
            {
                Upsight.recordMilestoneEvent("new_highscore");
                Upsight.prepareBillboard("new_highscore");
            }
            else
            {
                Upsight.recordMilestoneEvent("level_end_screen");
                Upsight.prepareBillboard("level_end_screen");
            }
        }
    }

    IEnumerator ExplosionTimer(float time, Transform transform)
    {
        // WaitForSeconds uses scaled time, so a time scale of zero holds the firework back.
        yield return new WaitForSeconds(time);
        GameObject explosionEffectGO = FactoryDatabase.Instance.RequestObjectFromFactory(ExplosionParticle, true);
        // The parameter named transform hides the component's own transform, so this is the
        // firework location's position.
        explosionEffectGO.transform.position = transform.position;
        Effect explosionEffect = explosionEffectGO.GetComponent<Effect>();
        explosionEffect.Play();
        defaultSoundPlayer.Play(eSoundTypes.Firework);
    }
	#endregion

    #region Animation events
        /// <summary>
        /// Animation event handler that blends in the clip passed as the event's object parameter.
        /// </summary>
        private void Blend(AnimationClip animation)
        {
            player.Blend(animation.name);
        }
    #endregion
}
