/*
 * Persistent scene loader that swaps scenes behind a screen fader and a loading screen. LoadLevel
 * maps a scene enum to its level entry in GameDatabase, or builds a minimal entry for non-level
 * scenes. LoadLevelDatabaseEntryRoutine then runs a fixed order: fade and stop sound, end the
 * current game, pass through the empty scene, unload unused assets, create the game mode for real
 * levels, load the primary and auxiliary scenes, fill object pools and fade back. Three static
 * callbacks fire after scene loading, after pool filling and after the last fade.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class LevelManager : MonoBehaviour
{
    [SerializeField] private Fader faderScreen;
    [SerializeField] private GameObject background;
    [SerializeField] private GameObject loadingScreen;

    /// <summary>
    /// Static, so subscribers keep their delegates across instances; each is invoked only when
    /// non-null.
    /// </summary>
    private static LevelLoadingCompleteDelegate onLevelLoadingComplete = null;
    private static LevelLoadingCompleteDelegate onLoadingPoolsComplete = null;
    private static FadeCompleteDelegate onFadeComplete = null;
    private bool isLoadingScene;

    private static LevelManager instance;

    public static LevelLoadingCompleteDelegate OnLevelLoadingComplete
    {
        get { return LevelManager.onLevelLoadingComplete; }
        set { LevelManager.onLevelLoadingComplete = value; }
    }

    public static LevelLoadingCompleteDelegate OnLoadingPoolsComplete
    {
        get { return LevelManager.onLoadingPoolsComplete; }
        set { LevelManager.onLoadingPoolsComplete = value; }
    }

    public static FadeCompleteDelegate OnFadeComplete
    {
        get { return LevelManager.onFadeComplete; }
        set { LevelManager.onFadeComplete = value; }
    }

    private void Awake()
    {
        // Every instance is marked persistent before the singleton check, so a second LevelManager
        // also survives scene changes; it only logs a warning and is not used as instance.
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("There is already an instance of LevelManager in the scene.");
        }
    }

    public static LevelManager Instance
    {
        get
        {
            // Created on demand from the factory when Awake has not registered one.
            if (instance == null)
            {
                GameObject instanceObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.LevelManager, true);
                instance = instanceObject.GetComponent<LevelManager>();
            }
            return instance;
        }
    }

    public void LoadLevel(eScene sceneEnum)
    {
        LevelGameDatabaseEntry levelDatabaseEntry = null;
        bool isLevel = true;

        //See if requested is a level so we can search for it.
        foreach (WorldGameDatabaseEntry world in GameDatabase.Instance.Worlds)
        {
            foreach (LevelGameDatabaseEntry level in world.Levels)
            {
                if (sceneEnum == level.PrimaryScene)
                {
                    levelDatabaseEntry = level;
                    
                    // The tracked context is read from GameManager's selected level, world and
                    // character and the main player's powerup count, not from the matched entry.
                    Dictionary<string, string> contextData = new Dictionary<string, string>();
                    contextData.Add("viahenrydangerwarp.pageName", "Level Start");
                    contextData.Add("viahenrydangerwarp.levelStart", "Level Start");
                    contextData.Add("viahenrydangerwarp.levelNumber", GameDatabase.Instance.GetLevel(GameManager.SelectedLevel).DisplayName);
                    contextData.Add("viahenrydangerwarp.worldName", GameDatabase.Instance.GetWorld(GameManager.SelectedWorld).DisplayName);
                    contextData.Add("viahenrydangerwarp.characterName", GameDatabase.Instance.GetCharacter(GameManager.SelectedCharacter).DisplayName);
                    contextData.Add("viahenrydangerwarp.numberOfPowerUpsPurchased", GameManager.GetMainPlayer().Powerups.Count.ToString());
                    ADBMobile.TrackState("Level Start", contextData);
                    break;
                }
            }
        }

        if (levelDatabaseEntry == null)
        {
            //If a level is NOT found, then we need to spoof a level entry so the system doesn't crash.
            levelDatabaseEntry = new LevelGameDatabaseEntry(sceneEnum.ToString(), null);
            // The primary scene string is the enum name, which PrimaryScene parses back to the
            // same value; with isLevel false the routine skips the loading screen, the game mode
            // setup and the loading-screen fade.
            isLevel = false;
        }

        // Set before the coroutine starts so IsLoadingLevel is true from this call until the last
        // fade finishes.
        isLoadingScene = true;
        StartCoroutine(LoadLevelDatabaseEntryRoutine(levelDatabaseEntry, isLevel));
    }

    public bool IsLoadingLevel()
    {
        return isLoadingScene;
    }

    private IEnumerator LoadLevelDatabaseEntryRoutine(LevelGameDatabaseEntry levelDatabaseEntry, bool isLevel)
    {
        // Sound fades are started, the screen fader runs, remaining sound is stopped, and only
        // then is the current game ended.
        yield return StartCoroutine(FadeOutSoundRoutine());
        yield return StartCoroutine(faderScreen.FadeIn());
        yield return StartCoroutine(StopAllSoundRoutine());
        GameManager.EndGame();

        // The background stays off for Splashscreen, Boot and MainMenu and is on for other targets
        // while the scenes change.
        if (ShouldDisplayBackground(levelDatabaseEntry))
        {
            background.SetActive(true);
        }
        else
        {
            background.SetActive(false);
        }

        //Go to empty scene
        yield return StartCoroutine(LoadEmptySceneRoutine());
        // The empty scene was loaded in Single mode, which unloads the previous scenes, so their
        // assets are no longer referenced when UnloadUnusedAssets runs; the forced GC then frees
        // managed memory before the next scene loads.
        yield return StartCoroutine(UnloadUnusedAssetsRoutine());
        System.GC.Collect();

        if (isLevel)
        {
            //Show loading screen only after unloading current level
            loadingScreen.SetActive(true);
            yield return StartCoroutine(faderScreen.FadeOut());

            //Initialize the game mode before loading any items that will use the mode
            GameManager.CreateGame(levelDatabaseEntry.SupportedGameMode);
            GameManager.ActiveGameMode.Initialize(levelDatabaseEntry);
        }

        // The primary scene replaces the empty scene; auxiliary scene names are parsed to eScene
        // and added on top in array order, each finished before the next starts.
        yield return StartCoroutine(LoadSceneRoutine(levelDatabaseEntry.PrimaryScene, LoadSceneMode.Single));

        if (levelDatabaseEntry.AuxiliaryScenes != null)
        {
            for (int i = 0; i < levelDatabaseEntry.AuxiliaryScenes.Length; i++)
            {
                yield return StartCoroutine(LoadSceneRoutine((eScene)Enum.Parse(typeof(eScene), levelDatabaseEntry.AuxiliaryScenes[i]), LoadSceneMode.Additive));
            }
        }

        // Fires after every scene is active but before any pool objects are spawned.
        if (onLevelLoadingComplete != null)
        {
            onLevelLoadingComplete();
        }

        //Only load inital pool if we are in an actual game mode
        if (GameManager.ActiveGameMode != null)
        {
            yield return StartCoroutine(LoadInitialPoolRoutine());
        }

        if (isLevel)
        {
            //Only hide loading screen after entire level is loaded (all assets and game objects created/activated)
            yield return StartCoroutine(faderScreen.FadeIn());
            loadingScreen.SetActive(false);
            background.SetActive(false);
        }

        // Fires after pools are filled and, for levels, after the loading screen and background
        // are hidden.
        if (onLoadingPoolsComplete != null)
        {
            onLoadingPoolsComplete();
        }

        yield return StartCoroutine(UnmuteSoundRoutine());
        // The delegate passed is whatever OnFadeComplete holds at this moment; isLoadingScene
        // clears only after this fade ends.
        yield return StartCoroutine(faderScreen.FadeOut(OnFadeComplete));
        isLoadingScene = false;
    }

    private bool ShouldDisplayBackground(LevelGameDatabaseEntry levelDatabaseEntry)
    {
        if (levelDatabaseEntry.PrimaryScene == eScene.Splashscreen ||
            levelDatabaseEntry.PrimaryScene == eScene.Boot ||
            levelDatabaseEntry.PrimaryScene == eScene.MainMenu)
        {
            return false;
        }

        return true;
    }

    private IEnumerator LoadInitialPoolRoutine()
    {
        // Spawns each level info's initial pools, then the common pools from GameDatabase,
        // skipping objects with no registered pool. Yielding after every entry, matched or not,
        // costs one frame per entry: 3 level pools and 2 common pools take at least 5 frames.
        for (int i = 0; i < GameManager.ActiveGameMode.LevelInfos.Count; i++)
        {
            for (int j = 0; j < GameManager.ActiveGameMode.LevelInfos[i].InitialObjectPools.Count; j++)
            {
                if (FactoryDatabase.Instance.FactoryObjectPools.ContainsKey(GameManager.ActiveGameMode.LevelInfos[i].InitialObjectPools[j].FactoryObject))
                {
                    FactoryDatabase.Instance.FactoryObjectPools[GameManager.ActiveGameMode.LevelInfos[i].InitialObjectPools[j].FactoryObject].AddObjects(GameManager.ActiveGameMode.LevelInfos[i].InitialObjectPools[j].numberToSpawn);
                }
                yield return null;
            }
        }

        for (int i = 0; i < GameDatabase.Instance.CommonPoolObjects.Count; i++)
        {
            if (FactoryDatabase.Instance.FactoryObjectPools.ContainsKey(GameDatabase.Instance.CommonPoolObjects[i].PoolObject))
            {
                FactoryDatabase.Instance.FactoryObjectPools[GameDatabase.Instance.CommonPoolObjects[i].PoolObject].AddObjects(GameDatabase.Instance.CommonPoolObjects[i].PoolSize);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Waits until the load reaches 0.9, the point where an async load with activation held back
    /// stops, then allows activation and waits until the scene is active.
    /// </summary>
    private IEnumerator LoadSceneRoutine(eScene sceneEnum, LoadSceneMode loadSceneMode)
    {
        // The scene is chosen by build index, so an eScene value must equal its scene's position
        // in the build settings.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync((int)sceneEnum, loadSceneMode);
        asyncOp.allowSceneActivation = false;

        bool levelDoneLoading = false;

        while (!levelDoneLoading)
        {
            if (asyncOp.progress >= 0.9f)
            {
                levelDoneLoading = true;
            }
            yield return null;
        }

        // Activation is allowed only now; yielding the operation waits until the scene has loaded
        // and activated.
        asyncOp.allowSceneActivation = true;
        yield return asyncOp;
    }

    private IEnumerator LoadEmptySceneRoutine()
    {
        // Activation is left allowed, so progress reaches 1 once the empty scene is loaded; it is
        // polled once per frame.
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync((int)eScene.Empty, LoadSceneMode.Single);
        bool levelDoneLoading = false;

        while (!levelDoneLoading)
        {
            if (asyncOp.progress >= 1)
            {
                levelDoneLoading = true;
            }
            yield return null;
        }
    }

    private IEnumerator UnloadUnusedAssetsRoutine()
    {
        // Polled once per frame until the unload reports full progress.
        AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
        bool assetsUnloaded = false;

        while (!assetsUnloaded)
        {
            if (asyncOp.progress >= 1)
            {
                assetsUnloaded = true;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Fades run as separate coroutines that are not awaited; this routine returns after one frame,
    /// so the screen fade can start while volumes are still falling.
    /// </summary>
    private IEnumerator FadeOutSoundRoutine()
    {
        foreach (SoundGroup soundGroup in SoundGroupDatabase.Instance.GetSoundGroups())
        {
            // Master and Stingers are left untouched in all three sound routines.
            if (soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master) &&
                soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Stingers))
            {
                StartCoroutine(soundGroup.FadeOutVolumeRoutine());
            }
        }
        yield return null;
    }

    private IEnumerator UnmuteSoundRoutine()
    {
        // Unmutes the same groups that were faded and stopped before the scene change.
        foreach (SoundGroup soundGroup in SoundGroupDatabase.Instance.GetSoundGroups())
        {
            if (soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master) &&
                soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Stingers))
            {
                soundGroup.Unmute();
            }
        }
        yield return null;
    }

    private IEnumerator StopAllSoundRoutine()
    {
        foreach (SoundGroup soundGroup in SoundGroupDatabase.Instance.GetSoundGroups())
        {
            if (soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master) &&
                soundGroup != SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Stingers))
            {
                soundGroup.StopAll();
            }
        }
        yield return null;
    }
}
