/*
 * Drives a parallax background parented to the player camera. With the Stretch option, SetupCamera
 * centers the layer and stretches it to fill the view; otherwise it pins the layer to the bottom
 * of the view, and BeginParallax later starts the state machine. After each parallax camera
 * update, the layer shifts against the camera's motion by the translate speeds. Each frame, Update
 * moves the queue's front group past the last one, so a short set of groups repeats. lastCameraPos
 * is the shared reference: OnParallax seeds it and Update refreshes it after each tick.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxHelper : MonoBehaviour 
{
    [SerializeField]
    private float xTranslateSpeed = .5f;
    [SerializeField]
    private float yTranslateSpeed = .5f;
    [SerializeField]
    private float distanceThreshold = 10f;
    [SerializeField]
    [EnumFlags]
    private eParallaxOptions parallaxOptions;
    [SerializeField]
    private float xBoundsSize;
    [SerializeField]
    private float yBoundsSize;
    [SerializeField]
    private List<ParallaxGroup> parallaxGroups = new List<ParallaxGroup>();

    private Vector2 lastCameraPos = Vector2.zero;
    private Camera mainCamera;
    private ParallaxGroup currentGroup;
    /// <summary>
    /// Holds the same groups as parallaxGroups in layout order; TickRepeatLogic rotates it.
    /// </summary>
    private ParallaxQueue parallaxQueue = new ParallaxQueue();
    private FiniteStateMachine<eParallaxState> parallaxState = new FiniteStateMachine<eParallaxState>();

    public float XBoundsSize { get { return xBoundsSize; } }
    public float YBoundsSize { get { return yBoundsSize; } }
    public List<ParallaxGroup> ParallaxGroups { get { return parallaxGroups; } }

    void Awake()
    {
        // Starts Stationary; the one registered transition into Parallax runs OnParallax.
        parallaxState.Initialize(eParallaxState.Stationary);
        parallaxState.AddTransition(eParallaxState.Stationary, eParallaxState.Parallax, OnParallax);

        for (int i = 0; i < parallaxGroups.Count; i++)
        {
            // Copied so the queue can reorder without changing the serialized list.
            parallaxQueue.ParallaxGroups.Add(parallaxGroups[i]);
        }
    }

    void OnEnable()
    {
        AspectRatioFitter.OnSizeChange += ResizeToCamera;
        PlayerCamera.OnPostCameraUpdate += PostCameraUpdate;
    }

    void OnDisable()
    {
        AspectRatioFitter.OnSizeChange -= ResizeToCamera;
        PlayerCamera.OnPostCameraUpdate -= PostCameraUpdate;
    }

    void Update()
    {
        // Repeat logic runs before lastCameraPos is refreshed; the next TickParallaxMovement
        // measures camera motion from this value.
        if (parallaxState.CurrentState != eParallaxState.Stationary)
        {
            TickRepeatLogic();
            lastCameraPos = mainCamera.transform.position;
        }
    }

    public void SetupCamera(Camera playerCamera)
    {
        mainCamera = playerCamera;
        // Parenting makes the layer follow the camera; parallax then only adds an offset in camera
        // space.
        transform.parent = mainCamera.transform;

        // Stretched layers are centered on the camera; others keep their horizontal offset and
        // start at vertical 0 before SnapToCamera lowers them.
        if ((parallaxOptions & eParallaxOptions.Stretch) != 0)
        {
            transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
        }
        else
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 0f, transform.localPosition.z);
         
        }

        // Needs mainCamera set above, since both methods read its orthographic size.
        SnapToCamera();
        ResizeToCamera();
    }

    public void BeginParallax()
    {
        // Stretched layers never parallax and stay fixed to the view.
        if((parallaxOptions & eParallaxOptions.Stretch) == 0)
        {
            parallaxState.Advance(eParallaxState.Parallax);
        }
    }

    void ResizeToCamera()
    {
        if ((parallaxOptions & eParallaxOptions.Stretch) != 0)
        {
            if (mainCamera != null)
            {
                for (int i = 0; i < parallaxGroups.Count; i++)
                {
                    for (int j = 0; j < parallaxGroups[i].Sprites.Count; j++)
                    {
                        float width = parallaxGroups[i].OriginalSize.x;
                        float height = parallaxGroups[i].OriginalSize.y;

                        // The view is twice orthographicSize tall and as wide as the screen aspect
                        // allows. Size 5 on a 1920 by 1080 screen gives 10 by about 17.78, so a
                        // group measured 8.89 by 5 is scaled 2 by 2. Every sprite in a group uses
                        // the group's original size, not its own.
                        float verticalSize = mainCamera.orthographicSize * 2.0f;
                        float horizontalSize = verticalSize / Screen.height * Screen.width;

                        parallaxGroups[i].Sprites[j].transform.localScale = new Vector3(horizontalSize / width, verticalSize / height, 1f);

                    }
                }
            }
        }
    }

    void PostCameraUpdate(PlayerCamera camera)
    {
        // Only the camera flagged as the parallax camera moves the layer.
        if (camera.IsParallaxCamera)
        {
            if (parallaxState.CurrentState != eParallaxState.Stationary)
            {
                TickParallaxMovement();
            }
            SnapToCamera();
        }
    }

    void SnapToCamera()
    {
        // Only lowers the layer: with orthographicSize 5, local y -3 becomes -5 while -7 stays,
        // keeping the origin at or below the view's bottom edge.
        if (transform.localPosition.y > -mainCamera.orthographicSize && (parallaxOptions & eParallaxOptions.Stretch) == 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, -mainCamera.orthographicSize, transform.localPosition.z);
        }
    }
    
    void TickParallaxMovement()
    {
        if (mainCamera == null || (parallaxOptions & eParallaxOptions.Stretch) != 0)
        {
            return;
        }

        // Subtracting the scaled camera movement in camera space makes the layer lag. If the
        // camera moves 2 right with speed 0.5, local x drops by 1, so the layer moves 1 right in
        // the world.
        Vector2 deltaMovement = (Vector2)mainCamera.transform.position - lastCameraPos;

        deltaMovement.x *= xTranslateSpeed;
        deltaMovement.y *= yTranslateSpeed;

        Vector3 newLocalPostion = transform.localPosition;
        if ((parallaxOptions & eParallaxOptions.TranslateX) != 0)
        {
            newLocalPostion.x -= deltaMovement.x;
        }
        if ((parallaxOptions & eParallaxOptions.TranslateY) != 0)
        {
            newLocalPostion.y -= deltaMovement.y;
            // Same floor as SnapToCamera.
            if (newLocalPostion.y > -mainCamera.orthographicSize)
            {
                newLocalPostion.y = -mainCamera.orthographicSize;
            }
        }
        transform.localPosition = newLocalPostion;
    }
    
    void TickRepeatLogic()
    {
        if (parallaxState.CurrentState != eParallaxState.Stationary)
        {
            if (currentGroup == null)
            {
                // The queue front is the next group to recycle, so the queue must hold at least
                // one group.
                currentGroup = parallaxQueue.ParallaxGroups[0];
            }

            // The distance is absolute, so a group this far on either side of the camera is
            // recycled, always to the right.
            float xScreenDistance = Mathf.Abs(currentGroup.transform.position.x - mainCamera.transform.position.x);

            if (xScreenDistance > distanceThreshold)
            {
                // Example: groups at x 0, 10 and 20, each 10 wide, with threshold 10. With the
                // camera at 10.5, the first group is 10.5 away and moves to 20 + 10 = 30, and the
                // queue becomes 10, 20, 30.
                float xpos = parallaxQueue.ParallaxGroups[parallaxQueue.ParallaxGroups.Count - 1].transform.position.x;

                xpos += parallaxQueue.ParallaxGroups[parallaxQueue.ParallaxGroups.Count - 1].GetBounds().size.x;

                Vector3 pos = parallaxQueue.ParallaxGroups[parallaxQueue.ParallaxGroups.Count - 1].transform.position;
                pos.x = xpos;
                // Keeps the last group's y and z.
                currentGroup.transform.position = pos;

                parallaxQueue.PutFirstToLast();
                // Cleared so the next frame takes the new queue front; at most one group moves per
                // frame.
                currentGroup = null;
            }
        }
    }
    void OnParallax()
    {
        // Seeds the reference so the first movement tick after starting measures from here rather
        // than from zero.
        lastCameraPos = mainCamera.transform.position;
    }
}
