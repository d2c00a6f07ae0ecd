/*
 * Controls the options overlay opened from the main menu. It toggles music and sound-effect muting
 * in the main player's save data, shows each setting on its button sprites and the audio mixer,
 * and saves after each change. It starts hidden and closes on Escape unless the privacy menu is
 * open. Privacy and how-to-play requests are forwarded to MainMenuController.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public sealed class OptionsMenuController : MonoBehaviour
{
    [SerializeField]
    private MainMenuController mainMenuController;

    [SerializeField]
    private Button musicButton;

    [SerializeField]
    private Button sfxButton;

    /// <summary>
    /// Each ButtonData pairs the default sprite with the button's SpriteState for one mute setting.
    /// </summary>
    [SerializeField]
    private ButtonData sfxMuteStates;

    [SerializeField]
    private ButtonData sfxOnStates;

    [SerializeField]
    private ButtonData musicMuteStates;

    [SerializeField]
    private ButtonData musicOnStates;

    /// <summary>
    /// Hiding in Awake keeps the overlay closed at scene start, while EvaluateButtonStates still
    /// runs so the mixer levels match saved settings straight away.
    /// </summary>
    private void Awake()
    {
        this.gameObject.SetActive(false);
        this.EvaluateButtonStates();
    }

    /// <summary>
    /// Because Awake deactivates the object, Start runs on its first opening, so this event is
    /// logged once per instance of the menu.
    /// </summary>
    private void Start()
    {
        // Analytics
        Dictionary<string, string> menuScreenTrackInfo = new Dictionary<string, string>();
        menuScreenTrackInfo.Add("viahenrydangerwarp.pageName", "Options Menu");
        menuScreenTrackInfo.Add("viahenrydangerwarp.appVersion", Application.version);

        ADBMobile.TrackState("Menu Screen", menuScreenTrackInfo);
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Ignores Escape while the privacy menu is open, so the options overlay stays open
            // beneath it.
            if(this.mainMenuController.PrivacyMenuGameObject.activeSelf == false)
            {
                this.OnCloseButtonClicked();
            }
        }
    }

    private void OnEnable()
    {
        this.EvaluateButtonStates();
    }

    public void OnCloseButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        this.gameObject.SetActive(false);
		GameManager.GetMainPlayer().SaveProfile();
    }

    public void OnPrivacyButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        this.mainMenuController.OnPrivacyPolicyClicked();
    }

    public void OnHowToPlayButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        this.mainMenuController.GoToTutorial();
    }

    public void OnMuteSFXButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        // Flips the stored flag, applies it to the button and mixer, then saves so the choice
        // persists.
        GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsSFXMuted = !GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsSFXMuted;
        this.EvaluateButtonStates();
		GameManager.GetMainPlayer().SaveProfile();
    }

    public void OnMuteMusicButtonClicked()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsMusicMuted = !GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsMusicMuted;
        this.EvaluateButtonStates();
		GameManager.GetMainPlayer().SaveProfile();
    }

    /// <summary>
    /// Sets exposed parameters on the first sound group's mixer: -80 dB, the mixer's lowest level,
    /// when muted and 0 dB, no attenuation, when on. Assumes GetSoundGroups returns at least one
    /// group and that its mixer exposes MasterMusicVolume and MasterSFXVolume.
    /// </summary>
    private void EvaluateButtonStates()
    {
        if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsMusicMuted)
        {
            this.musicButton.spriteState = this.musicMuteStates.states;
            this.musicButton.image.sprite = this.musicMuteStates.defaultState;

            SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroups()[0];
            soundGroup.MixerGroup.audioMixer.SetFloat("MasterMusicVolume", -80);
        }
        else
        {
            this.musicButton.spriteState = this.musicOnStates.states;
            this.musicButton.image.sprite = this.musicOnStates.defaultState;

            SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroups()[0];
            soundGroup.MixerGroup.audioMixer.SetFloat("MasterMusicVolume", 0);
        }

        if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().IsSFXMuted)
        {
            this.sfxButton.spriteState = this.sfxMuteStates.states;
            this.sfxButton.image.sprite = this.sfxMuteStates.defaultState;

            SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroups()[0];
            soundGroup.MixerGroup.audioMixer.SetFloat("MasterSFXVolume", -80);
        }
        else
        {
            this.sfxButton.spriteState = this.sfxOnStates.states;
            this.sfxButton.image.sprite = this.sfxOnStates.defaultState;

            SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroups()[0];
            soundGroup.MixerGroup.audioMixer.SetFloat("MasterSFXVolume", 0);
        }
    }
}
