/*
 * Jitters the main camera for shakeData.duration seconds after each non-parallax PlayerCamera
 * update. ShakeCamera starts a shake. Each time frequencyTimer passes shakeData.frequency, the
 * post-update callback picks a new random direction of length shakeData.intensity, and it adds the
 * current offset on every frame. Update subtracts that offset on the next frame before the
 * camera's LateUpdate runs, so the followed position never accumulates it.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour 
{
	[SerializeField]
	private ShakeData shakeData;
	[SerializeField]
	private PlayerCamera playerCamera;

	private bool isCameraShaking;
	private float frequencyTimer;
	private float shakeStartTime;
	private Vector2 previousOffset;

	private void OnEnable()
	{
		PlayerCamera.OnPostCameraUpdate += OnPostCameraUpdate;
	}

	private void OnDisable()
	{
		PlayerCamera.OnPostCameraUpdate -= OnPostCameraUpdate;
	}

	private void Update()
	{
		// Remove the previous shake frame's offset.
		if(isCameraShaking)
		{
			playerCamera.MainCamera.transform.position -= MathUtilities.ToVector3(previousOffset);
		}
	}

	public void ShakeCamera()
	{
		frequencyTimer = 0.0f;
		shakeStartTime = Time.time;
		isCameraShaking = true;
		previousOffset = Vector2.zero;
	}
	
	private void OnPostCameraUpdate(PlayerCamera camera)
	{
		if(!camera.IsParallaxCamera)
		{
			if(isCameraShaking)
			{
				// When the duration has passed, the offset from the previous frame has already
				// been removed in Update, so nothing is added.
				if(Time.time - shakeStartTime > shakeData.duration)
				{
					isCameraShaking = false;
				}
				else
				{
					frequencyTimer += Time.deltaTime;

					if(frequencyTimer > shakeData.frequency)
					{
						float wiggleAngle = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
						previousOffset = new Vector2(Mathf.Cos(wiggleAngle), Mathf.Sin(wiggleAngle)) * shakeData.intensity;
						frequencyTimer = 0.0f;
					}
					
					playerCamera.MainCamera.transform.position += MathUtilities.ToVector3(previousOffset);
				}
			}
		}
	}
}
