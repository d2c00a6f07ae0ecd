/*
 * Drives the main menu prefab on a booted game through xUnit. Play sends the player to the
 * tutorial or to level select according to the profile's tutorial flag, and the options menu
 * toggles mute. Escape and the quit, internet and privacy controllers open and close their panels.
 * Saved state is checked by reading the profile back from PlayerPrefs. Quitting and web views are
 * checked through Harness.Log lines, each written as type, colon, message.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J4 main menu: play, tutorial, options, quit, privacy, more games.</summary>
public class MainMenuTests
{
    /// <summary>
    /// The main player's profile data as it is held in memory.
    /// </summary>
    static SaveData Profile => GameManager.GetMainPlayer().GetPlayerProfile().GetData();

    /// <summary>
    /// The profile as written to PlayerPrefs under profile0, parsed anew on each read. An assertion
    /// on it shows that a change was saved and not only set in memory.
    /// </summary>
    static SaveData SavedProfile => JsonConvert.DeserializeObject<SaveData>(PlayerPrefs.GetString("profile0"));

    /// <summary>A booted game with the main menu scene's objects (G1/MainMenu) after their first frame.</summary>
    static MainMenuController OpenMenu(bool tutorialPlayed)
    {
        Harness.Boot();
        // Set on the in-memory profile before the menu's first frame runs.
        Profile.HasTutorialBeenPlayed = tutorialPlayed;
        MainMenuController menu = Harness.Instantiate<MainMenuController>("G1/MainMenu");
        EngineHost.RunFrame();
        return menu;
    }

    /// <summary>
    /// Holds Escape down for one frame and releases it before returning, so each call counts as a
    /// single press and the key is up when the next call starts.
    /// </summary>
    static void PressEscape()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        EngineHost.ReleaseKey(KeyCode.Escape);
        EngineHost.RunFrame();
    }

    [Theory]
    [InlineData(false, eScene.Tutorial)]
    [InlineData(true, eScene.LevelSelect)]
    public void PlayLoadsTheTutorialTheFirstTimeThenLevelSelect(bool tutorialPlayed, eScene expected)
    {
        MainMenuController menu = OpenMenu(tutorialPlayed);
        Harness.SceneFromPrefab(eScene.Tutorial, "Scenes/Level"); // the tutorial scene holds a level

        menu.OnPlayButtonClicked();
        // A second click while the level loads is ignored (it would take the other branch).
        menu.OnPlayButtonClicked();

        // Checked before any frame runs, so the flag is saved during the click itself. It is true
        // whichever branch the click took.
        Assert.True(SavedProfile.HasTutorialBeenPlayed);
        // 600 bounds the wait, and the test fails if loading has not finished by then.
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 600));
        Assert.Equal(expected.ToString(), SceneManager.GetActiveScene().name);
        if (!tutorialPlayed)
        {
            // Only the first play puts the tutorial level and world in the saved profile.
            Assert.Equal(eGameDatabaseLevels.level_tutorial, SavedProfile.SelectedLevel);
            Assert.Equal(eGameDatabaseWorlds.world_tutorial, SavedProfile.SelectedWorld);
        }
        Harness.AssertNoFaults();
    }

    [Fact]
    public void MuteButtonsFlipTheSavedFlagsMixerVolumesAndSprites()
    {
        MainMenuController menu = OpenMenu(true);
        menu.OnOptionsButtonClicked();
        OptionsMenuController options = menu.OptionsMenuGameObject.GetComponent<OptionsMenuController>();
        UnityEngine.Audio.AudioMixer mixer = SoundGroupDatabase.Instance.GetSoundGroups()[0].MixerGroup.audioMixer;
        Button musicButton = Harness.Get<Button>(options, "musicButton");
        float music, sfx;

        options.OnMuteMusicButtonClicked();
        Assert.True(SavedProfile.IsMusicMuted);
        Assert.False(SavedProfile.IsSFXMuted);
        mixer.GetFloat("MasterMusicVolume", out music);
        mixer.GetFloat("MasterSFXVolume", out sfx);
        // Muting music drops its master volume to -80 while SFX stays at 0.
        Assert.Equal((-80f, 0f), (music, sfx));
        Assert.Equal("Art/UI/MusicMuted", musicButton.image.sprite.name);
        Assert.Equal("Art/UI/MusicMutedPressed", musicButton.spriteState.pressedSprite.name);

        options.OnMuteSFXButtonClicked();
        options.OnMuteMusicButtonClicked();
        Assert.False(SavedProfile.IsMusicMuted);
        Assert.True(SavedProfile.IsSFXMuted);
        mixer.GetFloat("MasterMusicVolume", out music);
        mixer.GetFloat("MasterSFXVolume", out sfx);
        // After muting SFX and unmuting music, the pair swaps to (0, -80), so each button flips
        // only its own flag.
        Assert.Equal((0f, -80f), (music, sfx));
        Assert.Equal("Art/UI/MusicOn", musicButton.image.sprite.name);
        Assert.Equal("Art/UI/SfxMuted", Harness.Get<Button>(options, "sfxButton").image.sprite.name);
    }

    [Fact]
    public void EscapeQuitPopupInternetPopupAndPrivacyPages()
    {
        MainMenuController menu = OpenMenu(true);
        Assert.False(menu.QuitPopupGameObject.activeSelf);

        // Escape with no menu open opens the quit popup; No closes it, Yes quits.
        PressEscape();
        Assert.True(menu.QuitPopupGameObject.activeSelf);
        menu.QuitPopupGameObject.GetComponent<QuitPopupController>().OnNo();
        Assert.False(menu.QuitPopupGameObject.activeSelf);
        menu.QuitPopupGameObject.GetComponent<QuitPopupController>().OnYes();
        // Yes quits, and the Quit call shows up as a Log-type line.
        Assert.Contains("Log: Application.Quit", Harness.Log);

        // More games while offline: the internet popup.
        menu.OnGameShakersButtonClicked();
        Assert.True(menu.InternetPopupGameObject.activeSelf);
        menu.InternetPopupGameObject.GetComponent<InternetPopupController>().OnOK();
        Assert.False(menu.InternetPopupGameObject.activeSelf);

        // Privacy pages by index; Escape closes the page first, then the menu.
        menu.OnPrivacyPolicyClicked();
        PrivacyMenuController privacy = menu.PrivacyMenuGameObject.GetComponent<PrivacyMenuController>();
        privacy.OnSummaryOfChanges();
        Assert.Equal("Log: Web view: open Summary of Changes", Harness.Log[Harness.Log.Count - 1]);
        privacy.OnArbitrationFAQ();
        // Opening a second page closes the first one before the new one opens, in that order in
        // the log.
        Assert.Equal(new[] { "Log: Web view: close Summary of Changes", "Log: Web view: open Arbitration FAQ" }, Harness.Log.GetRange(Harness.Log.Count - 2, 2));
        PressEscape();
        Assert.Contains("Log: Web view: close Arbitration FAQ", Harness.Log);
        Assert.True(menu.PrivacyMenuGameObject.activeSelf);
        PressEscape();
        Assert.False(menu.PrivacyMenuGameObject.activeSelf);
        Harness.AssertNoFaults();
    }
}
