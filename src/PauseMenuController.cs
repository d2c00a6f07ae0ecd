/*
 * Pause overlay that persists across scene loads. Activate and Deactivate show or hide it with its
 * music, and Escape resumes. Quit and restart restore the master mixer, end any active game mode,
 * and then load level select or reload the current scene.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class PauseMenuController : MonoBehaviour
{
    [SerializeField]
    private SongPlayer pauseMenuSound;

    [SerializeField]
    private GameObject pauseScreen;

    private void Awake()
    {
        Object.DontDestroyOnLoad(this.gameObject);

        // This will disable the pause menu on first load
        this.pauseScreen.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.OnGameResume();
        }
    }

    public void Activate()
    {
        this.pauseMenuSound.Play();
        this.pauseScreen.SetActive(true);
    }

    public void Deactivate()
    {
        this.pauseMenuSound.Stop();
        this.pauseScreen.SetActive(false);
    }

    public void OnGameQuit()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        // Puts the master mixer back on normal-time updates and switches to the Default snapshot
        // with no fade before the scene changes.
        SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master);
        soundGroup.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        soundGroup.MixerGroup.audioMixer.FindSnapshot("Default").TransitionTo(0);

        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.EndGame();
        }

        LevelManager.Instance.LoadLevel(eScene.LevelSelect);
        // Static setting read by the level-select UI so it opens on the level list.
        CommonLevelSelectUIController.StartupState = CommonLevelSelectUIController.eLevelSelectState.LEVEL;
    }

    public void OnGameRestart()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        SoundGroup soundGroup = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master);
        soundGroup.MixerGroup.audioMixer.updateMode = AudioMixerUpdateMode.Normal;
        soundGroup.MixerGroup.audioMixer.FindSnapshot("Default").TransitionTo(0);

        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.EndGame();
        }

        // Reloads by casting the active scene's build index, so eScene values must equal build
        // indices.
        LevelManager.Instance.LoadLevel((eScene)SceneManager.GetActiveScene().buildIndex);
    }

    public void OnGameResume()
    {
        if (LevelManager.Instance.IsLoadingLevel())
        {
            return;
        }

        if (GameManager.ActiveGameMode != null)
        {
            GameManager.ActiveGameMode.ResumeGame();
        }
        this.Deactivate();
    }
}
