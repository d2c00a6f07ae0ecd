/*
 * Handles the failure menu's buttons. Quit, restart and store each follow the same steps: restore
 * the master mixer's Normal update mode, switch to the Default snapshot at once, and end the
 * active game mode if there is one. They then load a scene and set the static level-select state
 * that decides where that screen opens. Input is ignored while the entrance animation plays or a
 * level is loading. AnimationEnded sets the time scale to zero.
 */
using UnityEngine;
using UnityEngine.Audio;

public class FailureMenuController : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Animation player;

    [SerializeField]
    private AnimationClip entranceClip;

    [SerializeField]
    private eScene sceneToTransitionTo;
    /// <summary>
    /// Set by StartAnimation and cleared by AnimationEnded; it blocks quit, restart and store in
    /// between.
    /// </summary>
    private bool animationPlaying = false;

    #endregion

    #region Methods

    private void Update( )
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            OnGameQuit( );
        }
    }

    public void OnGameQuit( )
    {
        if( animationPlaying || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        SoundGroup mixerGroup =
            SoundGroupDatabase.Instance.GetSoundGroup( eSoundGroup.Master );
        // Normal mode makes the mixer follow scaled game time again. TransitionTo with 0 switches
        // to the snapshot immediately.
        mixerGroup.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        mixerGroup.MixerGroup.audioMixer.FindSnapshot( "Default" ).TransitionTo( 0.0f );
        if ( GameManager.ActiveGameMode != null )
        {
            GameManager.ActiveGameMode.EndGame( );
        }
        LevelManager.Instance.LoadLevel( eScene.LevelSelect );

        // Returns to the level panel for the selected world.
        // CommonLevelSelectUIController.OnEnable falls back to world if that world has one level
        // or fewer.
        CommonLevelSelectUIController.StartupState =
	                 CommonLevelSelectUIController.eLevelSelectState.LEVEL;
    }

    public void OnGameRestart( )
    {
        if( animationPlaying || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        SoundGroup mixerGroup =
            SoundGroupDatabase.Instance.GetSoundGroup( eSoundGroup.Master );
        mixerGroup.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        mixerGroup.MixerGroup.audioMixer.FindSnapshot( "Default" ).TransitionTo( 0.0f );
        if ( GameManager.ActiveGameMode != null )
        {
            GameManager.ActiveGameMode.EndGame( );
        }

        LevelGameDatabaseEntry currLevelData =
            GameDatabase.Instance.GetLevel( GameManager.SelectedLevel );
        // A level with no supported powerups reloads its own scene directly; otherwise level
        // select opens on the powerup panel.
        if ( currLevelData.SupportedPowerups.Length == 0 )
        {
            // Don't allow power up selection.
            LevelManager.Instance.LoadLevel( currLevelData.PrimaryScene );
        }
        else
        {
            // Allow power up selection.
            LevelManager.Instance.LoadLevel( eScene.LevelSelect );
            CommonLevelSelectUIController.StartupState =
                CommonLevelSelectUIController.eLevelSelectState.POWERUP;
        }
    }

    public void OnStoreButtonClicked( )
    {
        if( animationPlaying || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        SoundGroup mixerGroup =
                SoundGroupDatabase.Instance.GetSoundGroup( eSoundGroup.Master );
        mixerGroup.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        mixerGroup.MixerGroup.audioMixer.FindSnapshot( "Default" ).TransitionTo( 0.0f );
        if ( GameManager.ActiveGameMode != null )
        {
            GameManager.ActiveGameMode.EndGame( );
        }

        // PreviousState is set to LEVEL before the store loads.
        CommonLevelSelectUIController.PreviousState =
	                 CommonLevelSelectUIController.eLevelSelectState.LEVEL;
        LevelManager.Instance.LoadLevel( eScene.Store );
    }

    /// <summary>
    /// Ends the game mode and loads the configured scene without touching the mixer.
    /// </summary>
    public void ChangeScene( )
    {
        if ( GameManager.ActiveGameMode != null )
        {
            GameManager.ActiveGameMode.EndGame( );
        }

        LevelManager.Instance.LoadLevel( sceneToTransitionTo );
    }

    public void StartAnimation( )
    {
        player.Play( entranceClip.name );
        animationPlaying = true;
    }

    public void AnimationEnded( )
    {
        animationPlaying = false;
        // Sets the time scale to zero once the entrance finishes.
        Time.timeScale = 0.0f;
    }

    #endregion
}
