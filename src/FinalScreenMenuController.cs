/*
 * Shows an end screen that displays a one-time message for the win condition in the static
 * WinState. It records in the player profile that the message was seen and saves the profile.
 * Continue or Escape then loads NextScene with the level-select screen set to open on the world
 * panel.
 */
using UnityEngine;

public class FinalScreenMenuController : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Static, so its value persists across scene loads and is read in Awake.
    /// </summary>
    public static eWinState WinState;

    [SerializeField]
    private SoundPlayer soundPlayer;

    [SerializeField]
    private GameObject finalBossText;

    [SerializeField]
    private GameObject allEmblemsText;

    public static eScene NextScene = eScene.MainMenu;

    #endregion

    #region Methods

    private void Awake( )
    {
        PlayerProfile profile = GameManager.GetMainPlayer( ).GetPlayerProfile( );

        // Each message shows only the first time its flag is unset; the profile is saved even when
        // neither flag changes.
        if ( WinState == eWinState.FinalBoss &&
            !profile.GetData( ).HasViewedFinalBossSuccessScreen )
        {
            profile.GetData( ).HasViewedFinalBossSuccessScreen = true;
            finalBossText.SetActive( true );
        }
        else if ( WinState == eWinState.AllEmblems &&
            !profile.GetData( ).HasViewedAllEmblemsSuccessScreen )
        {
            profile.GetData( ).HasViewedAllEmblemsSuccessScreen = true;
            allEmblemsText.SetActive( true );
        }

        profile.SaveProfile( );
    }

    private void Update( )
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            OnContinue( );
        }
    }

    public void OnContinue( )
    {
        if( LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.WORLD;
        LevelManager.Instance.LoadLevel( NextScene );
    }

    #endregion
}
