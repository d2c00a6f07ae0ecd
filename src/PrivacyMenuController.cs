/*
 * Shows a menu of legal-document links and opens each one in a web view panel, with Escape backing
 * out one layer at a time. The panel and the menu both start hidden in Awake, so something else
 * must activate the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivacyMenuController : MonoBehaviour
{
    [SerializeField]
    private WebViewSceneController webViewSceneController;

    [SerializeField]
    private GameObject webViewPanel;

    private void Awake()
    {
        webViewPanel.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Update ()
    {
        // Escape closes the web view first when it is open, and closes the whole menu only when
        // the panel is already hidden.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(webViewPanel.gameObject.activeSelf)
                OnExitWebView();
            else
                OnExit();
        }
    }

    public void OnEULA()
    {
        webViewPanel.gameObject.SetActive(true);
        OnLinkClicked(0);
    }

    public void OnPrivacyPolicy()
    {
        webViewPanel.gameObject.SetActive(true);
        OnLinkClicked(1);
    }

    public void OnSummaryOfChanges()
    {
        webViewPanel.gameObject.SetActive(true);
        OnLinkClicked(3);
    }
    
    public void OnArbitrationFAQ()
    {
        webViewPanel.gameObject.SetActive(true);
        OnLinkClicked(2);
    }

    public void OnExit()
    {
        gameObject.SetActive(false);
    }

    public void OnExitWebView()
    {
        webViewSceneController.CloseWebView();
        webViewPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes any page still open before opening the one at index. The indices go straight to
    /// OpenWebView and do not follow button order: the summary button sends 3 and the arbitration
    /// button sends 2.
    /// </summary>
    private void OnLinkClicked(int index)
    {
        webViewSceneController.CloseWebView();
        webViewSceneController.OpenWebView(index);
    }
}
