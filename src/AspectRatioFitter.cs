using UnityEngine;

/// <summary>
/// Scales the orthographic size of the main camera so the configured width:height aspect is kept on
/// the current screen. Listeners are notified through OnSizeChange.
/// </summary>
public class AspectRatioFitter : MonoBehaviour {

	[SerializeField]
	int width = 16;
	[SerializeField]
	int height = 9;

	[SerializeField]
	private Camera mainCamera;

	private float expectedSize;
	private float originalSize;

	private static System.Action onSizeChange;
 
	public static System.Action OnSizeChange
	{
		get
		{
			return onSizeChange;
		}
		set
		{
			onSizeChange = value;
		}
	}
 
	private void Awake()
	{
		expectedSize = mainCamera.orthographicSize;
		originalSize = mainCamera.orthographicSize;

		//Calculate the original width to height ratios.
		float originalWidthHeightRatio = (float)Screen.width / (float)Screen.height;
		// Example: a 1920x1080 screen gives 1.777 width/height and 0.5625 height/width.
		float originalHeightWidthRatio = (float)Screen.height / (float)Screen.width;

		//Calculate the desired widdth to height ratios.
		float targetWidthHeightRatio = (float)width / (float)height;
		float targetHeightWidthRatio = (float)height / (float)width;

		//Get the difference (The lower the value the more similar the screen configurations)
		float differenceWidthHeightRatio = (targetWidthHeightRatio - originalWidthHeightRatio);
		float differenceHeightWidthRatio = (targetHeightWidthRatio - originalHeightWidthRatio);
		
		if(!Mathf.Approximately(mainCamera.orthographicSize, expectedSize))
		{
			//Update the original size and expected size!
			expectedSize = mainCamera.orthographicSize;
			originalSize = mainCamera.orthographicSize;
		}

		// Adjust the cameras orthographic size based off the width to height ratios.
		if(differenceWidthHeightRatio > differenceHeightWidthRatio)
		{
			// Example: original size 5, screen ratio 1.333 and target ratio 1.777 give 5 / 0.75 =
			// 6.67.
			float newOrthoSize = originalSize / (originalWidthHeightRatio / targetWidthHeightRatio);
			if(!Mathf.Approximately(newOrthoSize, mainCamera.orthographicSize))
			{
				mainCamera.orthographicSize = newOrthoSize;
				expectedSize = mainCamera.orthographicSize;

				// Zoom listens here and rescales from the new size.
				if(onSizeChange != null)
				{
					onSizeChange();
				}
			}
		}
	}
}
