using UnityEngine;

public class ProgressBarController : MonoBehaviour
{
    [SerializeField]
    private GameObject leftBar;     // Always use the same part of the bar. 

    [SerializeField]
    private GameObject rightBar;    // Simulate a reveal, by displaying the whole bar when progress is at maximum value.

    [SerializeField]
    private GameObject emptyBar;    // Empty bar part. 

    [SerializeField]
    private RectTransform progressBar;  //Progress bar transform. 

    /// <summary>
    /// Input is clamped to 0..1; values outside this range behave like the nearest end.
    /// </summary>
    public void SetProgress(float percentage)
    {
        percentage = Mathf.Clamp(percentage, 0.0f, 1.0f);

        // At full progress the right cap shows, so the bar looks whole.
        if (percentage >= 1.0f)
        {
            rightBar.SetActive(true);
            progressBar.localScale = Vector3.one;
            leftBar.SetActive(true);
        }
        else
        {
            rightBar.SetActive(false);
            progressBar.localScale = new Vector3(percentage, progressBar.localScale.y, progressBar.localScale.z);

            // At zero the left cap is hidden too, so nothing of the filled bar shows.
            if (percentage <= 0.0f)
            {
                leftBar.SetActive(false);
            }
            else
            {
                leftBar.SetActive(true);
            }
        }
    }
}
