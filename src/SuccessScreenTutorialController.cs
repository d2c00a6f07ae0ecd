/*
 * Shows the success-screen tutorial overlay and notification once per profile. The first call sets
 * the profile flag, shows both objects, plays the voice line and saves the profile; later calls do
 * nothing. SuccessMenuController.ExtraFanfare calls it after checking the same flag.
 */
using UnityEngine;


public class SuccessScreenTutorialController : MonoBehaviour
{
	[SerializeField]
	private GameObject			tutorialOverlay;

	[SerializeField]
	private GameObject			tutorialNotification;

	[SerializeField]
    private SuccessMenuController successMenu;

	[SerializeField]
	private SoundPlayer			soundPlayer;

	public void PlayTutorial()
	{
        if (!GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasSuccessScreenBeenDisplayedOnce)
        {
            GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasSuccessScreenBeenDisplayedOnce = true;
            tutorialOverlay.SetActive(true);
            tutorialNotification.SetActive(true);

            soundPlayer.Play(eSoundTypes.TutorialUseCoinsVO);
            GameManager.GetMainPlayer().SaveProfile();
        }
	}
}
