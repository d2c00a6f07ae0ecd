/*
 * Start-up screen that waits for a Spine logo animation, checks storage through native code, makes
 * sure the main OBB file is present and then loads the Entry and MainMenu scenes behind a progress
 * bar. Once OnStoragePermissionReceived sets permissionReceived, Update looks up the expansion
 * path every frame and either shows localized warnings with a fetch button or starts LoadLevel.
 * LoadLevel loads the OBB through WWW, then chains LoadEntrySceneRoutine and
 * LoadMainMenuSceneRoutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Spine.Unity;

public class DownloadObbExample : MonoBehaviour
{
	/// <summary>
	/// Width divided by height above which the wide background is used: 1920x1080 gives 1.78
	/// (wide), 1080x1920 gives 0.56 (tall), and exactly 1.5 stays tall.
	/// </summary>
	private const float AspectRatioThreshold = 1.5f;
    [SerializeField] private Text downloaderText;
    [SerializeField] private Button downloaderButton;
    [SerializeField] private Text downloaderButtonText;
    [SerializeField] private ProgressBarController progressBar;

	[SerializeField] private LocalizedDownloaderText[] localizedDownloaderWarningText;
	[SerializeField] private LocalizedDownloaderText[] localizedDownloaderExternalStorageText;
	[SerializeField] private LocalizedDownloaderText[] localizedDownloaderButtonText;

    [SerializeField] private Sprite wideAspectRatioBackground;
	[SerializeField] private Sprite tallAspectRatioBackground;
	[SerializeField] private Image backgroundImage;

	[SerializeField] private SkeletonGraphic logoAnimation;

    private string expPath;
    private bool alreadyLogged;
    private bool downloadStarted;
    /// <summary>
    /// Makes sure only one load chain is started from Update or FetchOBB. LoadLevel clears it again
    /// when the WWW load fails.
    /// </summary>
    private bool sceneLoading;
    private bool permissionReceived;
    private WWW www;
    private AsyncOperation asyncOpLoadEntry;
    private AsyncOperation asyncOpLoadMainMenu;

	private void Awake()
    {
        // The object is kept alive across scene loads so the progress bar keeps updating, and
        // OnSceneLoaded destroys it once MainMenu is loaded.
        DontDestroyOnLoad(gameObject);
        downloaderButtonText.text = GetTextLocalized(localizedDownloaderButtonText, Application.systemLanguage);

		//Screen size to select proper background
		float aspectRatio = (float)Screen.width/(float)Screen.height;
		if (aspectRatio > AspectRatioThreshold) {
			backgroundImage.sprite = wideAspectRatioBackground;
		} else {
			backgroundImage.sprite = tallAspectRatioBackground;
		}
	}

	private void OnEnable() {
		// Each handler added here is removed in OnDisable, so a disabled object is not called back
		// by the animation or the scene manager.
		logoAnimation.AnimationState.Complete += HandleCompleteEvent;
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnDisable () {
		logoAnimation.AnimationState.Complete -= HandleCompleteEvent;
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	void Update()
	{
		// Nothing in this block runs until OnStoragePermissionReceived is called, and after that
		// the path check repeats every frame.
		if (permissionReceived)
    	{
			// Off Android there is no OBB to wait for, so the Entry scene is loaded directly.
			if (!GooglePlayDownloader.RunningOnAndroid() && !sceneLoading)
			{
				sceneLoading = true;
				EnableProgressBar();
				StartCoroutine(LoadEntrySceneRoutine(eScene.Entry));
				return;
			}

			expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (string.IsNullOrEmpty(expPath))
			{
				downloaderText.gameObject.SetActive(true);
				downloaderButton.gameObject.SetActive(false);
				downloaderText.text = GetTextLocalized(localizedDownloaderExternalStorageText, Application.systemLanguage);

			}
			else
			{
				string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				Debug.Log("expPath = " + expPath);
				Debug.Log("Main = " + mainPath);
                // If the main OBB is found, LoadLevel starts once. If it is missing, the warning
                // appears along with the button that leads to FetchOBB.
                if (!string.IsNullOrEmpty(mainPath))
                {
                    downloaderText.gameObject.SetActive(false);
                    downloaderButton.gameObject.SetActive(false);
                    if (!sceneLoading)
                    {
                        Debug.Log("OBB already present, launching game");
                        sceneLoading = true;
                        StartCoroutine(LoadLevel());
                    }
                }
                else
                {
                    Debug.Log("OBB missing");
                    downloaderText.gameObject.SetActive(true);
                    downloaderButton.gameObject.SetActive(true);
                    downloaderText.text = GetTextLocalized(localizedDownloaderWarningText, Application.systemLanguage);
                }
            }
        }

        float jsonProgress = 0, mainMenuProgress = 0, entryProgress = 0;
        float progress;
        if (www != null && sceneLoading)
        {
            jsonProgress = www.progress;
        }
        if (asyncOpLoadEntry != null && sceneLoading)
        {
            entryProgress = asyncOpLoadEntry.progress;
        }
        if (asyncOpLoadMainMenu != null && sceneLoading)
        {
            mainMenuProgress = asyncOpLoadMainMenu.progress;
        }
        if (progressBar.gameObject.activeSelf)
        {
            // Worked example: WWW done at 1.0 and both scene loads held at 0.9 give 2.8 / 2.8 = 1.
            // The clamp keeps the bar between 0 and 1.
            progress = (jsonProgress + entryProgress + mainMenuProgress) / 2.8f;
            progress = Mathf.Clamp(progress, 0f, 1f);
            progressBar.SetProgress(progress);
        }
    }

    public void OnStoragePermissionReceived()
    {
        permissionReceived = true;
	}

	public void FetchOBB()
	{
		Debug.Log("Fetching OBB");
		GooglePlayDownloader.FetchOBB();

		// If Update already started LoadLevel, this call only triggers the fetch. Otherwise
		// LoadLevel polls until the fetched OBB path appears.
		if(!sceneLoading) {
			sceneLoading = true;
			StartCoroutine (LoadLevel ());
		}
	}

	void HandleCompleteEvent (Spine.TrackEntry entry)
	{
		CheckStorage();
	}

	/// <summary>
	/// Hides the logo, shows the chosen background and calls the static CheckStorage method on the
	/// native player activity class.
	/// </summary>
	private void CheckStorage ()
	{
		logoAnimation.gameObject.SetActive (false);
		backgroundImage.gameObject.SetActive (true);
		AndroidJavaClass jc = new AndroidJavaClass ("com.henrydanger.garvoza.unitydynamicpermissionsplayer.MyCustomNativePlayerActivity");
		jc.CallStatic<string> ("CheckStorage");
	}

	void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		// MainMenu is the last scene of the chain, so the persistent loader removes itself there.
		if (scene.buildIndex == (int)eScene.MainMenu) {
			Destroy (gameObject);
		}
    }

	private string GetTextLocalized(LocalizedDownloaderText[] localizedTextArray, SystemLanguage specificLanguage)
    {
        SystemLanguage language = specificLanguage;
        for (int i = 0; i < localizedTextArray.Length; i++)
        {
            if (language == localizedTextArray[i].language)
            {
				// For Spanish, the current UTC offset picks the text. Whole hours below -1 (say
				// -5) give secondaryField, while 0, +1, -1 or -1:30 (where Hours is -1) give
				// primaryField.
				if(language == SystemLanguage.Spanish) {
					System.TimeZone curTimeZone = System.TimeZone.CurrentTimeZone;
					if(curTimeZone.GetUtcOffset(System.DateTime.Now).Hours < -1) {
						return localizedTextArray[i].secondaryField;
					} else {
						return localizedTextArray[i].primaryField;
					}
				}
                return localizedTextArray[i].primaryField;
            }
        }
        // If no entry matches the language, the lookup is repeated for English.
        return GetTextLocalized(localizedTextArray, SystemLanguage.English);
    }

    private void EnableProgressBar()
    {
        downloaderText.gameObject.SetActive(false);
        downloaderButton.gameObject.SetActive(false);
        progressBar.gameObject.SetActive(true);
        progressBar.SetProgress(0);
    }

    IEnumerator LoadLevel()
    {
        EnableProgressBar();

        string mainPath;
        do
        {
            // The wait comes before each check, so even an OBB that is already present takes at
            // least half a second.
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            Debug.Log("waiting mainPath " + mainPath);
        } while (mainPath == null);

        // Prevents a second WWW load if LoadLevel runs again before this one fails.
        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            Debug.Log("downloading " + uri);
            www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;

            // On error the flags are cleared, so Update finds the file again and retries the load.
            if (www.error != null)
            {
                Debug.Log("wwww error " + www.error);
                downloadStarted = false;
                sceneLoading = false;
            }
            else
            {
                StartCoroutine(LoadEntrySceneRoutine(eScene.Entry));
            }
        }
    }

    IEnumerator LoadEntrySceneRoutine(eScene sceneEnum)
    {
        asyncOpLoadEntry = SceneManager.LoadSceneAsync((int)sceneEnum, LoadSceneMode.Single);
        // With activation disabled, Unity holds progress at 0.9 once loading is done, so 0.9
        // serves as the finish test.
        asyncOpLoadEntry.allowSceneActivation = false;
        bool levelDoneLoading = false;
        while (!levelDoneLoading)
        {
            if (asyncOpLoadEntry.progress >= 0.9f)
            {
                levelDoneLoading = true;
            }
            yield return null;
        }

        // Entry is activated and MainMenu is requested right away. MainMenu loads in Single mode,
        // so it replaces Entry.
        asyncOpLoadEntry.allowSceneActivation = true;
        StartCoroutine(LoadMainMenuSceneRoutine(eScene.MainMenu));
    }

    IEnumerator LoadMainMenuSceneRoutine(eScene sceneEnum)
    {
        asyncOpLoadMainMenu = SceneManager.LoadSceneAsync((int)sceneEnum, LoadSceneMode.Single);
        asyncOpLoadMainMenu.allowSceneActivation = false;
        bool levelDoneLoading = false;
        while (!levelDoneLoading)
        {
            if (asyncOpLoadMainMenu.progress >= 0.9f)
            {
                levelDoneLoading = true;
            }
            yield return null;
        }

        // MainMenu is held for an extra second after it is ready, before it is activated.
        yield return new WaitForSeconds(1f);
        asyncOpLoadMainMenu.allowSceneActivation = true;
	}
}
