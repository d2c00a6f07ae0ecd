/*
 * Places this object at the non-parallax camera's position one unit along world forward, after
 * every camera update.
 */
using UnityEngine;

public class CenterToCamera : MonoBehaviour
{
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
		if(!camera.IsParallaxCamera)
		{
			this.transform.position = camera.MainCamera.transform.position + Vector3.forward;
		}
	}
}
