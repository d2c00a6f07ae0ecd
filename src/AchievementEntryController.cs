/*
 * Holds inspector references to one achievement row's transform, icon, title, description,
 * progress bar and percentage text, and exposes them so the list controller can place and fill the
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
public class AchievementEntryController : MonoBehaviour 
{
    [SerializeField]
    private RectTransform achievementTransform;
    
    [SerializeField]
    private Image achievementImage;

    [SerializeField]
    private Text achievementTitleText;

    [SerializeField]
    private Text achievementDescriptionText;

    [SerializeField]
    private ProgressBarController progressBar;

    [SerializeField]
    private Text achievementCompletionPercentageText;

    /// <summary>
    /// The list controller reads sizeDelta.y here as the row height when stacking rows, and sets
    /// position and scale on it.
    /// </summary>
    public RectTransform AchievementTransform
    {
        get { return achievementTransform; }
        set { achievementTransform = value; }
    }

    public Image AchievementImage
    {
        get { return achievementImage; }
        set { achievementImage = value; }
    }

    public Text AchievementTitleText
    {
        get { return achievementTitleText; }
        set { achievementTitleText = value; }
    }

    public Text AchievementDescriptionText
    {
        get { return achievementDescriptionText; }
        set { achievementDescriptionText = value; }
    }

    /// <summary>
    /// Read-only; the list controller passes the completion value to it through SetProgress.
    /// </summary>
    public ProgressBarController ProgressBar { get { return progressBar; } }

    public Text AchievementCompletionPercentageText
    {
        get { return achievementCompletionPercentageText; }
        set { achievementCompletionPercentageText = value; }
    }
}
