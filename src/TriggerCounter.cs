using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the colliders that are inside this object's trigger, so a caller can ask whether any of
/// them matters to it.
/// </summary>
public class TriggerCounter : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Colliders that entered and have not exited yet.
    /// </summary>
    private readonly List<Collider2D> overlappingColliders = new List<Collider2D>();

    #endregion

    #region Methods

    /// <summary>
    /// True if a collider now inside the trigger passes the filter. Destroyed colliders are dropped;
    /// disabled ones are skipped until physics reports their exit.
    /// </summary>
    public bool IsOverlapping(Func<Collider2D, bool> filter)
    {
        overlappingColliders.RemoveAll(collider => collider == null);

        for (int i = 0; i < overlappingColliders.Count; i++)
        {
            Collider2D collider = overlappingColliders[i];
            if (collider.isActiveAndEnabled && filter(collider))
            {
                return true;
            }
        }

        return false;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!overlappingColliders.Contains(collider))
        {
            overlappingColliders.Add(collider);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        overlappingColliders.Remove(collider);
    }

    /// <summary>
    /// A deactivated trigger is not told of exits, so it forgets its contacts; they enter again once
    /// it is active.
    /// </summary>
    private void OnDisable()
    {
        overlappingColliders.Clear();
    }

    #endregion
}
