/*
 * Keeps a UI element over the player's head and lends out a fixed set of child transforms that
 * ride on it. After each non-parallax camera update it projects the pawn position into canvas
 * space; callers take slots with RequestTarget and give them back with ReturnTarget.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHeadFollower : MonoBehaviour
{
    // Constants
    private const int MaxFollowSlots = 4;

    // References
    [SerializeField]
    private RectTransform parentCanvas = null;
    [SerializeField]
    private RectTransform rectTransform = null;
    [SerializeField]
    private Vector3 positionOffset = Vector3.up * 0.5f;
    PlayerController playerController;

    /// <summary>
    /// availableSlots holds the indices not lent out, kept sorted so the lowest free index goes
    /// first.
    /// </summary>
    List<Transform> slots = new List<Transform>(MaxFollowSlots);
    List<int> availableSlots = new List<int>();

    public PlayerController PlayerController { get { return playerController; } set { playerController = value; } }
    private void Awake()
    {
        // Init all the slots for the object pools
        for (int i = 0; i < MaxFollowSlots; i++)
        {
            availableSlots.Add(i);
            // Each slot is a pooled factory object parented here at zero offset, so it moves with
            // this element.
            slots.Add(FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.PlayerHeadTarget, true).transform);
            slots[i].SetParent(transform);
            slots[i].transform.localPosition = Vector3.zero;
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransform);
    }

    private void OnEnable()
    {
        PlayerCamera.OnPostCameraUpdate += OnPostCameraUpdate;
    }
    private void OnDisable()
    {
        PlayerCamera.OnPostCameraUpdate -= OnPostCameraUpdate;
    }

    private void OnPostCameraUpdate(PlayerCamera camera)
    {
        if (!camera.IsParallaxCamera && playerController != null)
        {
            Vector3 worldPosition = playerController.Pawn.transform.position + positionOffset;
            Vector3 viewportPosition = playerController.FollowCamera.MainCamera.WorldToViewportPoint(worldPosition);

            // The viewport range 0..1 is centered and scaled to canvas units: viewport (0.75, 0.5)
            // on a 1920x1080 canvas becomes (480, 0).
            viewportPosition.x -= 0.5f;
            viewportPosition.y -= 0.5f;
            viewportPosition.x *= parentCanvas.rect.width;
            viewportPosition.y *= parentCanvas.rect.height;

            rectTransform.anchoredPosition = viewportPosition;
        }

    }

    public Transform RequestTarget()
    {
        // With all four slots lent out the list is empty, and indexing it throws.
        Transform target = slots[availableSlots[0]];
        availableSlots.RemoveAt(0);
        return target;
    }

    public void ReturnTarget(Transform target)
    {
        availableSlots.Add(slots.FindIndex((t) => { return target == t; }));
        availableSlots.Sort();
    }

}
