/*
 * Waits for the Spine logo animation to complete, then loads the Downloader scene asynchronously
 * and holds activation until loading reaches 0.9 progress.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class SplashController : MonoBehaviour
{
    [SerializeField]
    private SkeletonAnimation logoAnimation;

    private void OnEnable()
    {
        logoAnimation.state.Complete += HandleCompleteEvent;
    }

    private void OnDisable()
    {
        logoAnimation.state.Complete -= HandleCompleteEvent;
    }

    private void HandleCompleteEvent(Spine.TrackEntry entry)
    {
        StartCoroutine(LoadSceneRoutine(eScene.Downloader));
    }

    private IEnumerator LoadSceneRoutine(eScene sceneEnum)
    {
        AsyncOperation asyncOp = SceneManager.LoadSceneAsync((int)sceneEnum, LoadSceneMode.Single);
        // With activation off, Unity stops progress at 0.9, so that value marks loading as done;
        // the loop yields one frame per pass until then, and activation is then allowed.
        asyncOp.allowSceneActivation = false;

        bool levelDoneLoading = false;
        while(!levelDoneLoading)
        {
            if (asyncOp.progress >= 0.9f)
            {
                levelDoneLoading = true;
            }
            yield return null;
        }

        asyncOp.allowSceneActivation = true;
    }
} 
