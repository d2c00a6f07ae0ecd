/*
 * Runs the main menu screen. On start it logs a menu analytics event, picks a background for the
 * screen shape and queues the intro voice line. Its handlers start the tutorial or level select,
 * open the options and privacy overlays, or prepare a promotion billboard. Overlay objects are
 * exposed so OptionsMenuController can check what is open and route back through GoToTutorial and
 * OnPrivacyPolicyClicked.
 */
using NetworkReachability = UnityEngine.NetworkReachability;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public sealed class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Width-to-height ratio above which the wide background is used.
    /// </summary>
    private const float AspectRatioThreshold = 1.5f;

    [SerializeField]
    private GameObject optionsMenuGameObject;

    [SerializeField]
    private GameObject privacyMenuGameObject;

    [SerializeField]
    private GameObject quitPopupGameObject;

	[SerializeField]
    private GameObject internetPopupGameObject;

    [SerializeField]
    private SongPlayer mainMenuTheme;

    [SerializeField]
    private SoundPlayer soundPlayer;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private Sprite wideAspectRatioBackground;

    [SerializeField]
    private Sprite tallAspectRatioBackground;

    public GameObject OptionsMenuGameObject
    {
        get { return this.optionsMenuGameObject; }
    }

    public GameObject PrivacyMenuGameObject
    {
        get { return this.privacyMenuGameObject; }
    }

    public GameObject QuitPopupGameObject
    {
        get { return this.quitPopupGameObject; }
    }

    public GameObject InternetPopupGameObject
    {
        get { return this.internetPopupGameObject; }
    }

    private void Start()
    {
        // Analytics
        Dictionary<string, string> menuScreenTrackInfo = new Dictionary<string, string>();
        menuScreenTrackInfo.Add("viahenrydangerwarp.pageName", "Main Menu");
        menuScreenTrackInfo.Add("viahenrydangerwarp.appVersion", Application.version);

        ADBMobile.TrackState("Menu Screen", menuScreenTrackInfo);
        
        // Example: 1920x1080 gives about 1.78, above 1.5, so the wide sprite; 1024x768 gives 1.33
        // and an exact 3:2 screen gives 1.5, both of which use the tall one.
        float currentAspectRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
        if (currentAspectRatio > AspectRatioThreshold)
        {
            this.backgroundImage.sprite = this.wideAspectRatioBackground;
        }
        else
        {
            this.backgroundImage.sprite = this.tallAspectRatioBackground;
        }

        // Invoke finds the method by name, so renaming PlayIntroVO would stop the voice line
        // without a compile error.
        Invoke("PlayIntroVO", 0.5f);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Open Quit Game Popup
            if (this.optionsMenuGameObject.activeSelf == false && this.privacyMenuGameObject.activeSelf == false && this.quitPopupGameObject.activeSelf == false)
            {
                this.quitPopupGameObject.SetActive(true);
            }
        }
    }

    private void OnApplicationPause(bool paused)
    {
        // On resume with the network reachable, records an app_resume milestone and prepares the
        // matching billboard; an offline resume does nothing.
        if (!paused)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                Upsight.recordMilestoneEvent("app_resume", null);
                Upsight.prepareBillboard("app_resume");
            }
        }
    }

    private void PlayIntroVO()
    {
        this.soundPlayer.Play(eSoundTypes.IntroVO);
    }

    public void OnPlayButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        // GoToTutorial sets HasTutorialBeenPlayed, and the save below persists it, so later
        // presses go straight to level select.
        if (!GameManager.PlayerInfos[0].GetPlayerProfile().GetData().HasTutorialBeenPlayed)
        {
            GoToTutorial();
        }
        else
        {
            LevelManager.Instance.LoadLevel(eScene.LevelSelect);
        }

        GameManager.GetMainPlayer().SaveProfile();
        this.mainMenuTheme.Stop();
    }

    public void OnOptionsButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        this.optionsMenuGameObject.SetActive(true);
    }

    public void OnGameShakersButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Upsight.recordMilestoneEvent("more_nick_click", null);
            Upsight.prepareBillboard("more_nick_click");
        }
        else
        {
            this.internetPopupGameObject.SetActive(true);
        }
    }

    public void OnPrivacyPolicyClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        this.privacyMenuGameObject.gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the tutorial as played and points the selected level and world at the tutorial before
    /// loading its scene; it does not save the profile itself.
    /// </summary>
    public void GoToTutorial()
	{
        GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasTutorialBeenPlayed = true;
        GameManager.SelectedLevel = eGameDatabaseLevels.level_tutorial;
		GameManager.SelectedWorld = eGameDatabaseWorlds.world_tutorial;
		LevelManager.Instance.LoadLevel(eScene.Tutorial);
	}
}
