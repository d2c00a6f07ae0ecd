/*
 * Shows localized tutorial text and hides the text object when a time portal locks the player, the
 * game pauses or the game fails, then shows it again on resume. The static event handlers are
 * removed in OnDisable, so a disabled controller is not called.
 */
using UnityEngine;
using UnityEngine.UI;

// Places text directly on a text object
public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text tutorialText;

    // Hooks callbacks for stopping and start playing
    private void OnEnable()
    {
        TimePortal.OnPlayerLock += PlayExitAnimation;
        GameMode.OnPause += PlayExitAnimation;
        GameMode.OnResume += PlayEntryAnimation;
        GameMode.OnGameFail += PlayExitAnimation;
    }

    // Unhook callbacks for stopping and start playing
    private void OnDisable()
    {
        TimePortal.OnPlayerLock -= PlayExitAnimation;
        GameMode.OnPause -= PlayExitAnimation;
        GameMode.OnResume -= PlayEntryAnimation;
        GameMode.OnGameFail -= PlayExitAnimation;
    }

    public void SetText(string text)
    {
        // Takes a localization key rather than display text and writes its translation from
        // LocalizationSheet.
        tutorialText.text = Localization.GetTranslation(text, "LocalizationSheet");
    }

    public void ClearText()
    {
        tutorialText.text = string.Empty;
    }



    private void PlayExitAnimation()
    {
        tutorialText.gameObject.SetActive(false);
    }

    private void PlayEntryAnimation()
    {
        tutorialText.gameObject.SetActive(true);
    }

}
