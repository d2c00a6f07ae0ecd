/*
 * Drives the level-select screen as a state machine over three panels (world, level and powerup).
 * Panels snap into place when the screen is enabled and slide when the user navigates. Awake
 * registers the allowed transitions, and OnEnable picks the entry state from the static
 * StartupState. FailureMenuController and FinalScreenMenuController set StartupState before
 * loading this scene. The GoTo methods call Lock with a target state and start the outgoing
 * panel's slide-out, while the registered transition slides the incoming panel in. OnDisable
 * resets StartupState to WORLD and records the last state in PreviousState.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommonLevelSelectUIController
    : MonoBehaviour
{
    #region Internal Types

    /// <summary>
    /// NONE is the state Awake initializes to, so the first Advance in OnEnable runs one of the
    /// snap transitions rather than a slide.
    /// </summary>
    public enum eLevelSelectState
    {
        NONE,
        WORLD,
        LEVEL,
        POWERUP
    }

    #endregion

    #region Fields

    [SerializeField]
    private Text coinText;

    [SerializeField]
    private Button storeButton;

    [SerializeField]
    private Button achievementButton;

    [SerializeField]
    private WorldSelectController worldSelectController;

    [SerializeField]
    private LevelSelectController levelSelectController;

    [SerializeField]
    private PowerupSelectController powerupSelectController;

    [SerializeField]
    private Transform worldSelectTransform;

    [SerializeField]
    private Transform levelSelectTransform;

    [SerializeField]
    private Transform powerupSelectTransform;

    [SerializeField]
    private Button coinRewardButton;

    /// <summary>
    /// Local x offset that parks hidden panels to the right. With the default 2000, snapping to
    /// world puts the level and powerup panels at (2000, 0, 0).
    /// </summary>
    [SerializeField]
    private float offscreenUIPosition = 2000;

    private FiniteStateMachine<eLevelSelectState> levelSelectionState =
        new FiniteStateMachine<eLevelSelectState>( );

    /// <summary>
    /// Static, so it outlives scene loads. OnEnable reads it once, and OnDisable resets it to
    /// WORLD, so a request set by another screen applies to a single entry.
    /// </summary>
    private static eLevelSelectState startupState = eLevelSelectState.WORLD;
    /// <summary>
    /// Written with the current state in OnDisable; FailureMenuController also sets it to LEVEL
    /// before opening the store.
    /// </summary>
    private static eLevelSelectState previousState = eLevelSelectState.WORLD;

    #endregion

    #region Properties

    public FiniteStateMachine<eLevelSelectState> LevelSelectionState
    {
        get { return levelSelectionState; }
    }

    public static eLevelSelectState StartupState
    {
        get
        {
            return startupState;
        }

        set
        {
            startupState = value;
        }
    }

    public static eLevelSelectState PreviousState
    {
        get
        {
            return previousState;
        }

        set
        {
            previousState = value;
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// No pair links WORLD and POWERUP directly; the two panels are reached from each other only
    /// through LEVEL.
    /// </summary>
    private void Awake( )
    {
        // Be sure to start us off in the correct state.
        levelSelectionState.Initialize( eLevelSelectState.NONE );
        // Transitions out of NONE position the panels instantly and serve the first Advance in
        // OnEnable.
        levelSelectionState.AddTransition(
            eLevelSelectState.NONE,
            eLevelSelectState.LEVEL,
            OnSnapToLevel
        );
        levelSelectionState.AddTransition(
            eLevelSelectState.NONE,
            eLevelSelectState.WORLD,
            OnSnapToWorld
        );
        levelSelectionState.AddTransition(
            eLevelSelectState.NONE,
            eLevelSelectState.POWERUP,
            OnSnapToPowerup
        );
        // Panel-to-panel transitions only slide the incoming panel in; the outgoing slide-out is
        // started by GoToLevelSelect, GoToWorldSelect or GoToPowerup.
        levelSelectionState.AddTransition(
            eLevelSelectState.WORLD,
            eLevelSelectState.LEVEL,
            OnTransitionWorldToLevel
        );
        levelSelectionState.AddTransition(
            eLevelSelectState.LEVEL,
            eLevelSelectState.WORLD,
            OnTransitionLevelToWorld
        );
        levelSelectionState.AddTransition(
            eLevelSelectState.LEVEL,
            eLevelSelectState.POWERUP,
            OnTransitionLevelToPowerup
        );
        levelSelectionState.AddTransition(
            eLevelSelectState.POWERUP,
            eLevelSelectState.LEVEL,
            OnTransitionPowerupToLevel
        );

        GameManager.GetMainPlayer( ).RefundPowerups( );
    }

    private void Update( )
    {
        // Allow the user to exit to the title screen.
        if ( Input.GetKeyDown( KeyCode.Escape ) && !AchievementDisplayController.Instance.gameObject.activeSelf )
        {
            OnBackButtonClicked( );
        }
    }

    private void OnEnable( )
    {
        // Paired with the unsubscribe in OnDisable, so a disabled screen gets no reward callbacks.
        UpsightRewardController.Instance.OnCoinRewardReceived += OnCoinRewardReceived;
        // Check if we're trying to jump straight to the level select state, but the specified world does not
        // have any valid levels.
        if ( startupState == eLevelSelectState.LEVEL )
        {
            // The threshold counts a single level as too few. For example, a world with Count 1
            // opens on WORLD instead of LEVEL.
            int numValidLevels =
                GameDatabase.Instance.GetWorld( GameManager.SelectedWorld ).Levels.Count;
            if ( numValidLevels <= 1 )
            {
                StartupState = eLevelSelectState.WORLD;
            }
        }

        // Runs after the level check, so a fallback to LEVEL here is not re-checked against the
        // world's level count.
        if ( startupState == eLevelSelectState.POWERUP )
        {
            int numValidPowerups = GameDatabase.Instance.GetLevel( GameManager.SelectedLevel )
                .SupportedPowerups.Length;
            if ( numValidPowerups == 0 )
            {
                StartupState = eLevelSelectState.LEVEL;
            }
        }

        // Moves from NONE to the chosen state, which runs the matching snap handler.
        levelSelectionState.Advance( startupState );
    }

    private void OnDisable( )
    {
        UpsightRewardController.Instance.OnCoinRewardReceived -= this.OnCoinRewardReceived;
        // The next entry defaults to the world panel unless another screen sets StartupState again
        // first.
        StartupState = eLevelSelectState.WORLD;
        PreviousState = levelSelectionState.CurrentState;
    }

    /// <summary>
    /// Goes back one step: LEVEL goes to world and POWERUP goes to level. From any other state it
    /// loads the main menu.
    /// </summary>
    public void OnBackButtonClicked( )
    {
        if ( ShouldLockButtons( ) || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        if ( levelSelectionState.CurrentState == eLevelSelectState.LEVEL )
        {
            GoToWorldSelect( );
        }
        else if ( levelSelectionState.CurrentState == eLevelSelectState.POWERUP )
        {
            GoToLevelSelect( );
        }
        else
        {
            LevelManager.Instance.LoadLevel( eScene.MainMenu );
        }
    }

    public void OnStoreButtonClicked( )
    {
        if ( ShouldLockButtons( ) || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        // Powerup purchases are reset before leaving for the store.
        powerupSelectController.ResetPowerupPurchases( );
        LevelManager.Instance.LoadLevel( eScene.Store );
    }

    public void OnAchievementButtonClicked( )
    {
        if( ShouldLockButtons( ) || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }

        // Milestone and billboard calls are made only when some network is reachable; the
        // achievement display opens either way.
        if ( Application.internetReachability != NetworkReachability.NotReachable )
        {
            Upsight.recordMilestoneEvent( "enter_achievements" );
            Upsight.prepareBillboard( "enter_achievements" );
        }

        AchievementDisplayController.Instance.ShowAchievements();
    }

    public void GoToLevelSelect( )
    {
        levelSelectionState.Lock( eLevelSelectState.LEVEL );

        // The panel that slides out is chosen from CurrentState; from any other state no slide-out
        // plays.
        if ( levelSelectionState.CurrentState == eLevelSelectState.WORLD )
        {
            worldSelectController.PlaySlideOutLeftAnimation( );
        }
        else if ( levelSelectionState.CurrentState == eLevelSelectState.POWERUP )
        {
            powerupSelectController.PlaySlideOutRightAnimation( );
        }

        // Restores the store and achievement buttons that GoToPowerup hides.
        storeButton.gameObject.SetActive( true );
        achievementButton.gameObject.SetActive( true );

        // Reports the screen view to analytics with a page name and the app version;
        // GoToWorldSelect and GoToPowerup send the same shape of record.
        Dictionary<String, String> adobeParams = new Dictionary<string, string>();
        adobeParams.Add( "viahenrydangerwarp.pageName", "Level Selection Menu" );
        adobeParams.Add( "viahenrydangerwarp.appVersion", Application.version );
        ADBMobile.TrackState( "Menu Screen", adobeParams );
    }

    public void GoToWorldSelect( )
    {
        levelSelectionState.Lock( eLevelSelectState.WORLD );

        // Only the level panel slides out, because the one registered way into WORLD from a panel
        // is from LEVEL.
        levelSelectController.PlaySlideOutRightAnimation( );
        storeButton.gameObject.SetActive( true );
        achievementButton.gameObject.SetActive( true );

        Dictionary<String, String> adobeParams = new Dictionary<string, string>();
        adobeParams.Add( "viahenrydangerwarp.pageName", "World Selection Menu" );
        adobeParams.Add( "viahenrydangerwarp.appVersion", Application.version );
        ADBMobile.TrackState( "Menu Screen", adobeParams );
    }

    public void GoToPowerup( )
    {
        levelSelectionState.Lock( eLevelSelectState.POWERUP );
        levelSelectController.PlaySlideOutLeftAnimation( );

        // These buttons stay hidden while powerups are being chosen.
        storeButton.gameObject.SetActive( false );
        achievementButton.gameObject.SetActive( false );

        Dictionary<String, String> adobeParams = new Dictionary<string, string>();
        adobeParams.Add( "viahenrydangerwarp.pageName", "Powerup Selection Menu" );
        adobeParams.Add( "viahenrydangerwarp.appVersion", Application.version );
        ADBMobile.TrackState( "Menu Screen", adobeParams );
    }

    public void OnFreeCoinsClicked( )
    {
        if ( ShouldLockButtons( ) || LevelManager.Instance.IsLoadingLevel( ) )
        {
            return;
        }
    }

    private void OnCoinRewardReceived( int aCoinAmount )
    {
        coinRewardButton.gameObject.SetActive( false );
    }

    #region State Transition Events

    private void OnTransitionWorldToLevel( )
    {
        levelSelectController.PlaySlideInRightAnimation( );
    }

    private void OnTransitionLevelToWorld( )
    {
        worldSelectController.PlaySlideInLeftAnimation( );
    }

    private void OnTransitionLevelToPowerup( )
    {
        powerupSelectController.PlaySlideInRightAnimation( );
    }

    private void OnTransitionPowerupToLevel( )
    {
        levelSelectController.PlaySlideInLeftAnimation( );
    }

    /// <summary>
    /// Places the world panel at the origin and the others offscreen, then refreshes its unlocks
    /// and pulse animation; OnSnapToLevel does the same for the level panel.
    /// </summary>
    private void OnSnapToWorld( )
    {
        worldSelectTransform.transform.localPosition = Vector3.zero;
        levelSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;
        powerupSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;

        worldSelectController.CheckUnlocks( );
        worldSelectController.CheckPlayWorldPulseAnimation( );
    }

    private void OnSnapToLevel( )
    {
        levelSelectTransform.transform.localPosition = Vector3.zero;
        worldSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;
        powerupSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;

        levelSelectController.CheckUnlocks( );
        levelSelectController.CheckPlayCharacterPulseAnimation( );
    }

    /// <summary>
    /// Unlike the other two snaps, this one only positions the panels and runs no unlock or
    /// animation check.
    /// </summary>
    private void OnSnapToPowerup( )
    {
        powerupSelectTransform.transform.localPosition = Vector3.zero;
        levelSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;
        worldSelectTransform.transform.localPosition = Vector3.right * offscreenUIPosition;
    }

    #endregion

    /// <summary>
    /// Returns true if any one of the three panel controllers holds its ButtonLock; every button
    /// handler in this class returns early on it.
    /// </summary>
    private bool ShouldLockButtons( )
    {
        return worldSelectController.ButtonLock ||
            levelSelectController.ButtonLock ||
            powerupSelectController.ButtonLock;
    }

    #endregion
}
