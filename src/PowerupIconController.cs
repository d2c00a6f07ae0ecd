/*
 * Scene-wide holder for powerup icons. The first instance to wake becomes Instance. Add and Remove
 * parent or detach icons under startingPosition and force a canvas refresh so the layout updates
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupIconController : MonoBehaviour
{
    private static PowerupIconController instance;

    [SerializeField]
    private Transform startingPosition;

    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private float spacing = 1.0f;

    private List<Transform> icons = new List<Transform>();

    public static PowerupIconController Instance
    {
        get { return PowerupIconController.instance; }
    }

    private void Awake()
    {
        // Later duplicates only log a warning; Instance keeps the first one.
        if (PowerupIconController.instance == null)
        {
            PowerupIconController.instance = this;
        }
        else
        {
            Debug.LogWarning("There already exists a PowerupIconController in the scene");
        }
    }

    private void OnDestroy()
    {
        // Clears the static only when the shared instance itself is destroyed, not a duplicate.
        if (PowerupIconController.instance == this)
        {
            PowerupIconController.instance = null;
        }
    }

    public void Add(Transform icon)
    {
        // Passing false keeps the icon's local position and rotation relative to the new parent;
        // scale is then reset to one.
        icon.SetParent(this.startingPosition, false);
        icon.localScale = Vector3.one;

        icons.Add(icon);

        Canvas.ForceUpdateCanvases();
    }

    public void Remove(Transform icon)
    {
        // Untracked icons are ignored; tracked ones are detached to the scene root, not destroyed.
        if (icons.Contains(icon) == true)
        {
            icon.SetParent(null);

            icons.Remove(icon);
            
            Canvas.ForceUpdateCanvases();
        }
    }
}
