/*
 * Moves the camera in LateUpdate to follow a CharacterPawn, using a state machine of None, Follow
 * and Transition. SwapTarget, FollowTarget and StopFollowing advance it, and entering Follow or
 * Transition from None, or Follow from Transition, snaps the camera onto the target plus offsets.
 * Each frame, the x offset eases toward TargetXOffset, CalculateSmoothTime picks damping times,
 * and the active mode smooth-damps toward the target. Follow mode can hold its height at the last
 * grounded y and clamps the camera to a band around the character. OnPostCameraUpdate is then
 * raised, even in None, so other components can adjust the final position.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour 
{
	[SerializeField]
	private Zoom zoomComponent;

	/// <summary>
	/// Static, so it is shared by every PlayerCamera; CameraShake and CenterToCamera check
	/// IsParallaxCamera on the instance passed in.
	/// </summary>
	private static CameraUpdateDelegate onPostCameraUpdate;

	[SerializeField]
	private bool isParallaxCamera;

	private Camera mainCamera;
	
	[SerializeField]
	private float smoothTimeX = 0.5f;
	[SerializeField]
	private float smoothTimeY = 0.2f;
	[SerializeField]
	private float cameraYOffset = 7f;
	[SerializeField]
	private float cameraXOffset = 3f;
	[SerializeField]
	private float offsetSmoothTimeX = 0.5f;
	/// <summary>
	/// Awake starts it equal to cameraXOffset; LateUpdate lerps cameraXOffset toward it, so setting
	/// TargetXOffset reframes gradually while setting CameraXOffset jumps.
	/// </summary>
	private float targetXOffset;
	
	[SerializeField]
	private bool useDistanceLimits = true;
	[SerializeField]
	private float limitDistanceX = 15f;
	[SerializeField]
	private float limitDistanceY = 15f;

	/// <summary>
	/// SmoothDamp state shared by Follow and Transition modes, so camera speed carries over when
	/// the mode changes.
	/// </summary>
	private Vector2 velocity;
	private bool releaseX = false;
	private bool releaseY = false;
	
	/// <summary>
	/// Set by SwapTarget and cleared once the camera is within 0.1 on both axes; while set, the
	/// catch-up logic is bypassed.
	/// </summary>
	private bool targetSwapping = false;
	private GameObject character;
	
	private bool playerIsGrounded;
	
	[SerializeField]
	private bool onlyMoveUpOnLanding = true;
	
	/// <summary>
	/// Damping times that shrink each frame while the camera catches up after falling too far
	/// behind.
	/// </summary>
	private float smoothCatchupX;
	private float smoothCatchupY;
	private bool catchingUpX = false;
	private bool catchingUpY = false;

	private CharacterPawn characterPawn;
	private CharacterMovement characterMovement;
	
	[SerializeField]
	private float bottomLimitOffset = 0.5f;
	
	[SerializeField]
	private float topLimitOffset = 0.5f;
	
	private bool useVerticalLimits = true;
	
	private enum eCameraState
	{
		None,
		Follow,
		Transition
	}
	private FiniteStateMachine<eCameraState> cameraState = new FiniteStateMachine<eCameraState>();
	
	public static CameraUpdateDelegate OnPostCameraUpdate
	{
		get
		{
			return onPostCameraUpdate;
		}
		set
		{
			onPostCameraUpdate = value;
		}
	}

	public float SmoothTimeX
	{
		get
		{
			return smoothTimeX;
		}
		set
		{
			smoothTimeX = value;
		}
	}

	public float SmoothTimeY
	{
		get
		{
			return smoothTimeY;
		}
	}

	public float CameraYOffset
	{
		get
		{
			return cameraYOffset;
		}
		set
		{
			cameraYOffset = value;
		}
	}

	public float CameraXOffset
	{
		get
		{
			return cameraXOffset;
		}
		set
		{
			cameraXOffset = value;
		}
	}

	public float OffsetSmoothTimeX
	{
		get
		{
			return offsetSmoothTimeX;
		}
		set
		{
			offsetSmoothTimeX = value;
		}
	}

	public bool UseDistanceLimits
	{
		get
		{
			return useDistanceLimits;
		}
	}

	public Zoom ZoomComponent
	{
		get
		{
			return zoomComponent;
		}
		set
		{
			zoomComponent = value;
		}
	}

	public bool IsParallaxCamera
	{
		get
		{
			return isParallaxCamera;
		}
		set
		{
			isParallaxCamera = value;
		}
	}

	public Camera MainCamera
	{
		get
		{
			return mainCamera;
		}
		set
		{
			mainCamera = value;
		}
	}

	public float TargetXOffset
	{
		get
		{
			return targetXOffset;
		}
		set
		{
			targetXOffset = value;
		}
	}

	void Awake () 
	{
		// The Follow to Transition handler is empty, so only transitions into Follow, or out of
		// None, snap the camera.
		cameraState.Initialize(eCameraState.None);
		
		cameraState.AddTransition(eCameraState.None, eCameraState.Transition, OnCameraSnapToTarget);
		cameraState.AddTransition(eCameraState.None, eCameraState.Follow, OnCameraSnapToTarget);
		cameraState.AddTransition(eCameraState.Follow, eCameraState.None, OnCameraUnfollow);
		cameraState.AddTransition(eCameraState.Transition, eCameraState.None, OnCameraUnfollow);
		cameraState.AddTransition(eCameraState.Follow, eCameraState.Transition, OnCameraTransition);
		cameraState.AddTransition(eCameraState.Transition, eCameraState.Follow, OnCameraSnapToTarget);

		targetXOffset = cameraXOffset;
	}
	
	void LateUpdate () 
	{
		// While paused, nothing moves and OnPostCameraUpdate is not raised, so subscribers such as
		// the shake also pause.
		if(Time.timeScale == 0.0f)
		{
			return;
		}

		if(cameraState.CurrentState != eCameraState.None)
		{
			// Move toward target x-offset
			cameraXOffset = Mathf.Lerp(cameraXOffset, targetXOffset, Time.deltaTime * offsetSmoothTimeX);

			// Get camera and target positions
			Vector3 position = mainCamera.transform.position;
			// The target keeps the camera's own z so only x and y are followed.
			Vector3 target = new Vector3(character.transform.position.x + cameraXOffset, character.transform.position.y + cameraYOffset, mainCamera.transform.position.z);

			// Calculate the amount of smoothing to apply this frame
			Vector2 smoothTime = CalculateSmoothTime(position, target);

			if(cameraState.CurrentState == eCameraState.Transition)
			{
				UpdateTransitionCamera(position, target, smoothTime);
			}
			else if(cameraState.CurrentState == eCameraState.Follow)
			{
				UpdateFollowCamera(position, target, smoothTime);
			}
		}

		// Call custom callback for camera update complete
		if(OnPostCameraUpdate != null)
		{
			OnPostCameraUpdate(this);
		}
	}
	
	public void SwapTarget (CharacterPawn newTarget)
	{
		targetSwapping = true;
		
		characterPawn = newTarget;
		// Cached for LastYWhileGrounded in follow mode.
		characterMovement = newTarget.Movement;

		character = newTarget.gameObject;
		
		// From None this snaps at once; from Follow the handler is empty, so the camera glides to
		// the new target.
		cameraState.Advance(eCameraState.Transition);
	}

	public void FollowTarget()
	{
		cameraState.Advance(eCameraState.Follow);
	}
	
	public void StopFollowing()
	{
		cameraState.Advance(eCameraState.None);
	}
	
	private Vector2 CalculateSmoothTime(Vector3 position, Vector3 target)
	{
		float distanceX = Mathf.Abs(target.x - position.x);
		float distanceY = Mathf.Abs(target.y - position.y);
		
		if(targetSwapping)
		{
			if(distanceX < 0.1f && distanceY < 0.1f)
			{
				targetSwapping = false;
			}
		}
		
		float dampTimeX = smoothTimeX;
		float dampTimeY = smoothTimeY;
		// Catch-up shrinks the damping time by this factor each frame: 0.5 becomes 0.48 after one
		// frame and about 0.25 after 17.
		float catchupSmoothAmt = .96f;
		
		// Once a limit distance is reached, catch-up starts from the normal smooth time and keeps
		// shrinking even after the camera is back inside the limit, until that axis is within
		// 0.001, where it resets.
		if(useDistanceLimits && !targetSwapping)
		{
			if(distanceX >= limitDistanceX)
			{
				if(!catchingUpX)
				{
					catchingUpX = true;
					smoothCatchupX = smoothTimeX;
				}
				dampTimeX = smoothCatchupX;
			}
			
			if(distanceY >= limitDistanceY)
			{
				if(!catchingUpY)
				{
					catchingUpY = true;
					smoothCatchupY = smoothTimeY;
				}
				dampTimeY = smoothCatchupY;
			}
			
			//Cap the smooth time so it changes back to normal without too much stuttering
			float acheivedTargetDistCap = .001f;

			if(catchingUpX)
			{
				smoothCatchupX *= catchupSmoothAmt;
				dampTimeX = smoothCatchupX;
				
				if(distanceX < acheivedTargetDistCap)
				{
					catchingUpX = false;
					smoothCatchupX = smoothTimeX;
				}
			}
			
			if(catchingUpY)
			{
				smoothCatchupY *= catchupSmoothAmt;
				dampTimeY = smoothCatchupY;
				
				if(distanceY < acheivedTargetDistCap)
				{
					catchingUpY = false;
					smoothCatchupY = smoothTimeY;
				}
			}
		}

		return new Vector2(dampTimeX, dampTimeY);
	}

	void UpdateFollowCamera
	(
		Vector3 position,
		Vector3 target,
		Vector2 smoothTime
	)
	{
		if (!releaseX) 
		{
			// Keeps the delta time given to SmoothDamp above zero.
			position.x = Mathf.SmoothDamp(position.x, target.x, ref velocity.x, smoothTime.x, Mathf.Infinity, Mathf.Max(Time.smoothDeltaTime, Mathf.Epsilon));
		}
		
		// Check for "hasn't moved up before landing bug"
		bool passYMoveCheck = true;

		// check for only move on landing
		if(onlyMoveUpOnLanding && characterMovement != null)
		{
			// check for "character sprite dips below last ground y on landing for a frame" bug
			bool moveCamSpriteDipLandCheck = false;

			// Airborne and still above the last grounded y keeps the camera at that height;
			// dropping below it follows the character again. Example: grounded at y 2 with offset
			// 7 gives target 9 during a jump to 5, and 8 once it falls to 1.
			if(!playerIsGrounded)
			{
				if(character.transform.position.y < characterMovement.LastYWhileGrounded)
				{
					moveCamSpriteDipLandCheck = true;
				}
			}

			if(playerIsGrounded || moveCamSpriteDipLandCheck)
			{
				//record the playerY position after landing from the jump
				//resume camera following the player while on the ground
				target.y = character.transform.position.y + cameraYOffset;
			}
			else
			{
				//character not grounded, but not moving upward yet either - keep the camera on the last y recorded when the player was on the ground
				target.y = characterMovement.LastYWhileGrounded + cameraYOffset;
			}
		}
		
		if (!releaseY && passYMoveCheck)
		{
			position.y = Mathf.SmoothDamp (position.y, target.y, ref velocity.y, smoothTime.y, Mathf.Infinity, Mathf.Max(Time.smoothDeltaTime, Mathf.Epsilon));
		} 
		
		// Check for ceiling limits to downward camera motion
		float characterGroundY = character.transform.position.y + cameraYOffset;
		
		// Keeps the camera between topLimitOffset below and bottomLimitOffset above the
		// character's offset height: with that height at 7 and both limits 0.5, y 8 clamps to 7.5
		// and y 6 to 6.5.
		if (position.y - bottomLimitOffset > characterGroundY && useVerticalLimits)
		{
			position.y = characterGroundY + bottomLimitOffset;
		}
		
		// Check for ceiling limit to upward camera motion
		if (position.y + topLimitOffset < characterGroundY && useVerticalLimits)
		{
			position.y = characterGroundY - topLimitOffset;
		}
		
		mainCamera.transform.position = position;
	}
	
	void UpdateTransitionCamera 
	(
		Vector3 position,
		Vector3 target,
		Vector2 smoothTime
	)
	{
		// Transition mode skips grounded holding and vertical clamps and uses the raw
		// smoothDeltaTime.
		position.x = Mathf.SmoothDamp(position.x, target.x, ref velocity.x, smoothTime.x, Mathf.Infinity, Time.smoothDeltaTime);
		position.y = Mathf.SmoothDamp(position.y, target.y, ref velocity.y, smoothTime.y, Mathf.Infinity, Time.smoothDeltaTime);
		mainCamera.transform.position = position;
	}
	
	private void OnCameraTransition()
	{
	}

	/// <summary>
	/// Uses the current cameraXOffset, not TargetXOffset.
	/// </summary>
	private void OnCameraSnapToTarget()
	{
		Vector3 position = mainCamera.transform.position;
		position.x = character.transform.position.x + cameraXOffset;
		position.y = character.transform.position.y + cameraYOffset;
		mainCamera.transform.position = position;
	}
	
	private void OnCameraUnfollow()
	{
	}
}
