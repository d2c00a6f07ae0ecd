/*
 * Sets the camera's orthographic size to a base size divided by zoomAmount, recomputing it when
 * AspectRatioFitter reports a size change or ZoomAmount is set.
 */
using System;
using UnityEngine;

public class Zoom : MonoBehaviour
{
	[SerializeField]
	private Camera mainCamera;

	[SerializeField]
	[Range(1.0f, 5.0f)]
	private float zoomAmount = 1.0f;

	private float previousOrthographicSize;

	private void OnEnable()
	{
		AspectRatioFitter.OnSizeChange += OnSizeChange;
	}

	private void OnDisable()
	{
		AspectRatioFitter.OnSizeChange -= OnSizeChange;
	}

	public float ZoomAmount
	{
		get
		{
			return zoomAmount;
		}
		set
		{
			zoomAmount = Mathf.Clamp(value, 1.0f, 5.0f);
			OnSizeChange();
		}
	}

	public Camera MainCamera
	{
		get
		{
			return mainCamera;
		}
	}

	private void OnSizeChange()
	{
		// The base size is captured on the first call only, so every zoom divides the same value:
		// base 5 at zoom 2 gives 2.5, and zoom 1 gives 5 again.
		if(previousOrthographicSize == 0)
		{
			previousOrthographicSize = MainCamera.orthographicSize;
		}

		MainCamera.orthographicSize = previousOrthographicSize/zoomAmount;
	}
}
