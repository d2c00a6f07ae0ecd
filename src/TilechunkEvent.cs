/*
 * Raises events when the camera enters or leaves a tile chunk. Outside BossGameMode, each event
 * fires only once per instance, because the fired flags are set on the first call and nothing in
 * the class clears them. In BossGameMode the events fire every time. On entry the static
 * OnTileChunkEnabled delegate runs first, then the inspector's onEnabled event.
 */
using UnityEngine;
using UnityEngine.Events;

public class TilechunkEvent : MonoBehaviour
{
    /// <summary>
    /// Static, so one subscriber list covers every chunk; it receives the chunk that fired.
    /// </summary>
    private static SingleArgDelegate<TilechunkEvent> onTilechunkEnabled;

    [SerializeField]
    UnityEvent onEnabled = new UnityEvent();
    [SerializeField]
    UnityEvent onDisabled = new UnityEvent();
    bool cameraEnterFired = false;
    bool cameraExitFired = false;

    public static SingleArgDelegate<TilechunkEvent> OnTileChunkEnabled
    {
        get { return onTilechunkEnabled; }
        set { onTilechunkEnabled = value; }
    }

    public UnityEvent OnEnabled
    {
        get { return onEnabled; }
        set { onEnabled = value; }
    }

    public UnityEvent OnDisabled
    {
        get { return onDisabled; }
        set { onDisabled = value; }
    }
    
    public void OnCameraEnterEvent()
    {
        if (cameraEnterFired && !(GameManager.ActiveGameMode is BossGameMode))
        {
            return;
        }

        cameraEnterFired = true;
        if (onTilechunkEnabled != null)
        {
            onTilechunkEnabled(this);
        }

        onEnabled.Invoke();
    }

    public void OnCameraExitEvent()
    {
        if (cameraExitFired && !(GameManager.ActiveGameMode is BossGameMode))
        {
            return;
        }

        // Exit has no static counterpart; only this instance's onDisabled event runs.
        cameraExitFired = true;
        onDisabled.Invoke();
    }
}
