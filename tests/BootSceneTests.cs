/*
 * Tests the boot path from the splash screen through the downloader to the main menu, the
 * downloader's localized text, and menu scene loads through LevelManager. The tests drive the
 * engine frame by frame and check the active scene name, the downloader's fields, the log, the
 * LevelManager callbacks and its background object. The native storage reply is sent by hand as a
 * message.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>J3 boot scenes: splash, downloader, menu scene loads through LevelManager.</summary>
public class BootSceneTests
{
    /// <summary>
    /// The name of the scene that is active right now, read again on each use.
    /// </summary>
    static string ActiveScene => SceneManager.GetActiveScene().name;

    [Fact]
    public void SplashAndDownloaderReachTheMainMenuAndLevelManagerLoadsAMenuScene()
    {
        Harness.Boot();
        Object.Instantiate(Resources.Load<GameObject>("G1/Splashscreen"));
        Harness.SceneFromPrefab(eScene.Downloader, "G1/Downloader");

        // The logo completes on its first update; the held load then activates the downloader.
        Assert.Equal("Splashscreen", ActiveScene);
        // RunUntil has to report that the condition came true, so the downloader scene must become
        // active within the given limit.
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Downloader", 10));
        DownloadObbExample loader = Object.FindObjectOfType<DownloadObbExample>();
        Assert.Equal("Download", Harness.Get<Text>(loader, "downloaderButtonText").text);
        Assert.Equal("Art/UI/DownloaderWide", Harness.Get<Image>(loader, "backgroundImage").sprite.name);

        // Its logo completes -> the storage check goes to the native side, which answers by message.
        EngineHost.RunFrame();
        // One more frame finishes the downloader's logo, which hides its animation object and
        // sends the storage check; the log line shows that it was sent.
        Assert.False(Harness.Get<Spine.Unity.SkeletonGraphic>(loader, "logoAnimation").gameObject.activeSelf);
        Assert.Contains(Harness.Log, line => line.Contains("CheckStorage"));
        // The reply the native side would send is delivered as a message so that the boot can go
        // on.
        loader.gameObject.SendMessage("OnStoragePermissionReceived");

        // Off Android: Entry, then MainMenu a second after it is ready; the loader lives until MainMenu.
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "Entry", 30));
        float entryTime = Time.time;
        // The loader must still exist while Entry is active; after MainMenu plus one frame it must
        // compare as null, meaning it was destroyed.
        Assert.True(loader != null);
        Assert.True(EngineHost.RunUntil(() => ActiveScene == "MainMenu", 200));
        // MainMenu must come at least one second after Entry became active.
        Assert.True(Time.time - entryTime >= 1f);
        EngineHost.RunFrame();
        Assert.True(loader == null);

        // Each LevelManager callback counts its calls, so the check below proves that one
        // LoadLevel fires each of them exactly once.
        int loadingComplete = 0, poolsComplete = 0, fadeComplete = 0;
        LevelManager.OnLevelLoadingComplete = () => loadingComplete++;
        LevelManager.OnLoadingPoolsComplete = () => poolsComplete++;
        LevelManager.OnFadeComplete = () => fadeComplete++;
        LevelManager.Instance.LoadLevel(eScene.LevelSelect);
        Assert.True(LevelManager.Instance.IsLoadingLevel());
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 600));

        Assert.Equal("LevelSelect", ActiveScene);
        Assert.Equal((1, 1, 1), (loadingComplete, poolsComplete, fadeComplete));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TheDownloaderShowsItsTextInTheSystemLanguage()
    {
        Harness.Boot();
        EngineHost.SetSystemLanguage(SystemLanguage.Spanish);
        Harness.SceneFromPrefab(eScene.Downloader, "G1/Downloader");
        // Loading the downloader by its build index starts it after the system language is already
        // set to Spanish.
        SceneManager.LoadScene((int)eScene.Downloader);
        EngineHost.RunFrame();

        DownloadObbExample loader = Object.FindObjectOfType<DownloadObbExample>();
        // Spanish west of UTC-1 takes the regional variant.
        Assert.Contains(Harness.Get<Text>(loader, "downloaderButtonText").text, new[] { "Descargar", "Bajar" });
        Harness.AssertNoFaults();
    }

    [Theory]
    [InlineData(eScene.MainMenu, false)]
    [InlineData(eScene.LevelSelect, true)]
    public void LoadingBackgroundShowsForScenesOtherThanSplashBootAndMainMenu(eScene scene, bool shown)
    {
        Harness.Boot();
        LevelManager.Instance.LoadLevel(scene);
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 600));

        Assert.Equal(scene.ToString(), ActiveScene);
        // The loading background is active after a LevelSelect load and inactive after a MainMenu
        // load.
        Assert.Equal(shown, Harness.Get<GameObject>(LevelManager.Instance, "background").activeSelf);
    }
}
