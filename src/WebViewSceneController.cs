using UnityEngine;

/// <summary>
/// Shows the legal pages of the privacy menu by index: 0 EULA, 1 privacy policy, 2 arbitration FAQ,
/// 3 summary of changes. There is no web view on this platform, so opening and closing a page are
/// logged.
/// </summary>
public class WebViewSceneController : MonoBehaviour
{
    #region Fields

    private const int NoPage = -1;

    private static readonly string[] PageNames =
    {
        "EULA",
        "Privacy Policy",
        "Arbitration FAQ",
        "Summary of Changes"
    };

    private int openPage = NoPage;

    #endregion

    #region Methods

    public void OpenWebView(int index)
    {
        openPage = index;
        Debug.Log("Web view: open " + PageNames[index]);
    }

    public void CloseWebView()
    {
        if (openPage != NoPage)
        {
            Debug.Log("Web view: close " + PageNames[openPage]);
            openPage = NoPage;
        }
    }

    #endregion
}
