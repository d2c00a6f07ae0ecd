/*
 * Fires a configured event when a collider tagged as required, or under a root so tagged, enters
 * the trigger; edge colliders never fire it.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider2D))]
public class EventTrigger : MonoBehaviour
{
    [SerializeField]
    private UnityEvent onEvent;

    [SerializeField]
    private bool activateOnce;

    // Used in case [activateOnce] is true.
    private bool activated;

    [SerializeField]
    private string requiredTag = "Player";

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // && binds before ||, so a used one-shot trigger or any edge collider returns early.
        if(activated && activateOnce || collider is EdgeCollider2D)
        {
            return;
        }

        if(collider.transform.root.CompareTag(requiredTag) || collider.CompareTag(requiredTag))
        {
            onEvent.Invoke();
            activated = true;
        }
    }

    #region Public Functions

    public void ResetTrigger()
    {
        activated = false;
    }

    #endregion
}
