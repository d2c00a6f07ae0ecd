/*
 * Quit confirmation popup that is hidden in Awake, quits the application on yes and hides itself
 * on no.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitPopupController : MonoBehaviour 
{
    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public void OnYes()
    {
        Application.Quit();
    }

    public void OnNo()
    {
        gameObject.SetActive(false);
    }
}
