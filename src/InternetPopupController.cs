/*
 * A popup that hides itself on Awake and again when OK is pressed, so it stays hidden until
 * activated.
 */
using UnityEngine;

public class InternetPopupController : MonoBehaviour
{
    #region Methods

    private void Awake( )
    {
        gameObject.SetActive( false );
    }

    public void OnOK( )
    {
        gameObject.SetActive( false );
    }

    #endregion
}
