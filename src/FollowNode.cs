using UnityEngine;

/// <summary>
/// Moves right after each target update at the target's smoothed speed scaled by followSpeed.
/// Afterwards it keeps itself between the minimum and maximum distance ahead of the target.
/// </summary>
public class FollowNode : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private float accelerateSpeed = 1.2f;

    /// <summary>
    /// The distance used to calculate the time the target needs to reach the maximum spot.
    /// </summary>
    [SerializeField, HorizontalDistance]
    private float movementDistance;

    /// <summary>
    /// The maximum follow distance from the target that the node wants to be.
    /// </summary>
    [SerializeField]
    private float maximumFollowDistance = 8.0f;

    /// <summary>
    /// The maximum distance that the node can be from the player.
    /// </summary>
    [SerializeField]
    private float maximumDistanceFromPlayer = 19.0f;

    /// <summary>
    /// The minimum distance that the node should always have from the target.
    /// </summary>
    [SerializeField]
    private float minimumFollowDistance = 4.0f;

    /// <summary>
    /// Minimum distance away from target when crashed.
    /// </summary>
    [SerializeField]
    private float crashedMinimumFollowDistance = 1.0f;

    /// <summary>
    /// The distance from the maximum follow distance to switch to catchup speed.
    /// </summary>
    [SerializeField]
    private float catchupDistance = 0.5f;

    /// <summary>
    /// The speed which the node travels to and from the minimum and maximum distance.
    /// </summary>
    [SerializeField]
    private float catchupSpeed = 0.2f;

    #endregion

    #region Private Fields

    /// <summary>
    /// The target in which the node should follow.
    /// </summary>
    private CharacterPawn target;

    /// <summary>
    /// The speed which the node should travel to interpolate between
    /// minimum and maximum distance.
    /// </summary>
    private float followSpeed;

    /// <summary>
    /// A flag stating if the node is currently in catchup.
    /// </summary>
    private bool allowCatchup;
    private bool crashed;
    private bool crashEnded = true;
    private float currentMovementSpeed;

    #endregion

    #region Properties

    public float AccelerateSpeed
    {
        get
        {
            return accelerateSpeed;
        }
    }

    public float MinimumFollowDistance
    {
        get
        {
            // While crashed, the smaller crashed distance applies until ResetMinimumFollowDistance
            // is called.
            return crashed == true ? crashedMinimumFollowDistance : minimumFollowDistance;
        }
    }

    public float CrashedMinimumFollowDistance
    {
        get
        {
            return crashedMinimumFollowDistance;
        }
    }

    public CharacterPawn Target
    {
        set
        {
            if(target != null)
            {
                target.OnPostUpdate -= PostTargetUpdate;
            }
            target = value;
            if (target != null && target.Movement != null)
            {
                // Seeds the smoothed speed with the target's maximum, so following starts at full
                // speed.
                currentMovementSpeed = target.Movement.MaxHorizontalVelocity;
            }

            if(target != null)
            {
                target.OnPostUpdate += PostTargetUpdate;
            }
        }
    }

    private void OnDestroy()
    {
        if(target != null)
        {
            target.OnPostUpdate -= PostTargetUpdate;
        }
    }

    public float FollowSpeed
    {
        get
        {
            return followSpeed;
        }
        set
        {
            followSpeed = value;
        }
    }

    private event OnEventDelegate onMaximumBoundReached;
    public OnEventDelegate OnMaximumBoundReached
    {
        get
        {
            return onMaximumBoundReached;
        }
        set
        {
            onMaximumBoundReached = value;
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Returns the required speed for the given target to catchup to the node
    /// evenly.
    /// </summary>
    /// <returns>the speed that the node needs to travel</returns>
    public float CalculateFollowSpeed()
    {
        if (target.Movement != null)
        {
            // For example, movementDistance 20 and max velocity 10 give 2 s. A band of 8-0.5-4 =
            // 3.5 gives a delta of -1.75 and a result of 8.25/10 = 0.825. The target then closes
            // 3.5 units in 2 s. Returns 0 without a movement component.
            float timeToReachMaxSpot = movementDistance / target.Movement.MaxHorizontalVelocity;

            // Distance = Time * Velocity
            // VelocityRequired = (Distance1 - Distance2) / Time
            float velocityDelta = -(maximumFollowDistance - catchupDistance - MinimumFollowDistance) / timeToReachMaxSpot;
            float targetSpeedWithDelta = target.Movement.MaxHorizontalVelocity + velocityDelta;
            float r = targetSpeedWithDelta / target.Movement.MaxHorizontalVelocity;
            return r;
        }
        
        return 0;
    }

    #endregion

    #region Unity Functions

    private void PostTargetUpdate()
    {
        // If the node component is not enabled, then we know that no updating
        // is required.
        if (!enabled)
        {
            return;
        }

        // Get the speed into a temporary variable so that the catchup speed can be applied.
        float speed = followSpeed;
        // Eases toward the target's actual horizontal velocity, at a rate that depends on frame
        // time.
        currentMovementSpeed = Mathf.SmoothStep(currentMovementSpeed, target.Movement.HorizontalVelocity, Time.deltaTime * 4.0f);
        float frameSpeed = currentMovementSpeed * Time.deltaTime;

        // Determine if an actual speed update need to happen.
        if (allowCatchup)
        {
            // catchupSpeed replaces the follow speed while the node is past the maximum distance.
            speed = catchupSpeed;
        }

        // Change the position of the camera node
        // to compensate for distances between 
        // the player.
        transform.position += Vector3.right * frameSpeed * speed;

        ResolveBounds();
    }

    private void ResolveBounds()
    {
        // Set up boolean states for validation.
        float deltaDistance = transform.position.x - target.transform.position.x;
        // A positive delta means the node is ahead of the target. At exactly maximum minus
        // catchup, none of the branches runs.
        bool isExceedingMaximumDistance = deltaDistance > maximumFollowDistance;
        bool isCloseToMaximumDistance = deltaDistance >  (maximumFollowDistance - catchupDistance);
        bool isBeyondCatchupThreshold = deltaDistance < (maximumFollowDistance - catchupDistance);

        if (isExceedingMaximumDistance)
        {
            allowCatchup = true;
            // Hard limit: the node is pulled back to maximumDistanceFromPlayer.
            if (deltaDistance > maximumDistanceFromPlayer)
            {
                float fixDistance = deltaDistance - maximumDistanceFromPlayer;
                fixDistance += Mathf.Epsilon;
                transform.position -= Vector3.right * fixDistance;
            }
        }
        else if (isCloseToMaximumDistance)
        {
            // Fires on every update while inside the band. The normal minimum is restored here
            // only after EndCrash, and only if a listener exists.
            if(OnMaximumBoundReached != null)
            {
                OnMaximumBoundReached();
                if(crashed && crashEnded)
                {
                    ResetMinimumFollowDistance();
                }
            }
        }
        else if (isBeyondCatchupThreshold)
        {
            // Leaving the band stops catchup. Below the minimum the node is pushed forward. For
            // example, minimum 4 and delta 3 move it 1 unit right.
            allowCatchup = false;
            bool exceedingMinimumDistance = deltaDistance < MinimumFollowDistance;
            if (exceedingMinimumDistance)
            {
                float fixDistance = deltaDistance - MinimumFollowDistance;
                fixDistance -= Mathf.Epsilon;
                transform.position -= Vector3.right * fixDistance;
            }
        }
    }

    #endregion

    public void Crash()
    {
        // crashed stays true after EndCrash until the node reaches its maximum band.
        crashed = true;
        crashEnded = false;
    }

    public void EndCrash()
    {
        crashEnded = true;
    }

    public void ResetMinimumFollowDistance()
    {
        crashed = false;
    }
}
