/*
 * Builds a scrolling list with one row per achievement and refreshes it when opened. Initialize
 * takes rows from the factory, stacks them down the content rect, sizes that rect and maps each
 * achievement to its row. ShowAchievements re-applies text, progress and icon from the main
 * player's save data and records a screen-tracking state. It only refreshes rows that Initialize
 * has built, so Initialize must run first. Escape or the close button hides the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDisplayController : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only; later instances leave it unchanged but are still kept across
    /// scene loads.
    /// </summary>
    private static AchievementDisplayController instance = null;

    [SerializeField]
    private RectTransform contentTransform;
    [SerializeField]
    private int offsetY;
    [SerializeField]
    private Sprite lockedSprite;
    [SerializeField]
    private Sprite unlockedSprite;
    [SerializeField]
    private string completeKey = "key_achievementdisplay_complete";

    /// <summary>
    /// Keys are the database achievement objects. Initialize fills it, and both ShowAchievements
    /// and the next Initialize enumerate it.
    /// </summary>
    private Dictionary<Achievement, AchievementEntryController> achievementDictionary = new Dictionary<Achievement, AchievementEntryController>();

    public static AchievementDisplayController Instance { get { return instance; } }

    public RectTransform ContentTransform
    {
        get { return contentTransform; }
        set { contentTransform = value; }
    }

    public int OffsetY { get { return offsetY; } }

    public Sprite LockedSprite { get { return lockedSprite; } }

    public Sprite UnlockedSprite { get { return unlockedSprite; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCloseButtonClicked();
        }
    }

    public void ShowAchievements()
    {
        gameObject.SetActive(true);

        // UpdateAchievementEntry does not change the dictionary, so enumerating its keys here is
        // allowed.
        foreach(Achievement achievement in achievementDictionary.Keys)
        {
            UpdateAchievementEntry(achievement, achievementDictionary[achievement]);
        }

        Dictionary<string, string> achievementTrackState = new Dictionary<string, string>();
        achievementTrackState.Add("alsalin.pageName", "Achievements Menu");

        achievementTrackState.Add("alsalin.appVersion", UnityEngine.Application.version);

        ADBMobile.TrackState("Menu Screen", achievementTrackState);
    }

    public void OnCloseButtonClicked()
    {
        // The milestone and billboard calls need a network; the panel hides whether or not they
        // run.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Upsight.recordMilestoneEvent("exit_achievements");
            Upsight.prepareBillboard("exit_achievements");
        }
        
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds one entry per achievement in database order and ends hidden. A second call destroys
    /// the entries of the first and builds them again.
    /// </summary>
    public void Initialize()
    {
        //zero out the contents height and remove old entries before adding achievements in case we are reinitializing
        contentTransform.sizeDelta = new Vector2(contentTransform.sizeDelta.x, 0);
        // The dictionary is cleared only after the loop, because changing it while enumerating
        // would throw.
        foreach (AchievementEntryController entry in achievementDictionary.Values)
        {
            Destroy(entry.gameObject);
        }
        achievementDictionary.Clear();

        // Add an achievement item for each achievement with a name and something filling the bar
        for (int i = 0; i < GameDatabase.Instance.Achievements.Count; i++)
        {
            GameObject achievementObject = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.AchievementEntry);
            achievementObject.transform.SetParent(contentTransform.transform, false);

            AchievementEntryController controller = achievementObject.GetComponent<AchievementEntryController>();

            //set the y position based on the offset and height of the achievement with height included
            float positionY = (-offsetY) * (i + 1) - (controller.AchievementTransform.sizeDelta.y * i);
            controller.AchievementTransform.anchoredPosition3D = new Vector2(0, positionY);
            controller.AchievementTransform.localScale = Vector3.one;

            //set our achievement up
            UpdateAchievementEntry(GameDatabase.Instance.Achievements[i], controller);

            //add our entry to the dictionary
            achievementDictionary.Add(GameDatabase.Instance.Achievements[i], controller);

            //increment out content height to account for the achievement we've just added
            float nextY = (-offsetY) * (GameDatabase.Instance.Achievements.Count + 1) - (controller.AchievementTransform.sizeDelta.y * GameDatabase.Instance.Achievements.Count);
            contentTransform.sizeDelta = new Vector2(contentTransform.sizeDelta.x, Mathf.Abs(nextY));
        }

        //turn off the achievement UI once we are done adding
        this.gameObject.SetActive(false);
    }

    private void UpdateAchievementEntry(Achievement achievement, AchievementEntryController achievementEntry)
    {
        achievementEntry.AchievementTitleText.text = achievement.Name;
        achievementEntry.AchievementDescriptionText.text = achievement.Description;

        float completion = achievement.GetCompletionPercentage();

        achievementEntry.ProgressBar.SetProgress(completion);

        if (achievement.IsPercentageAchievement())
        {
            // P0 formats a fraction as a whole percent, so 0.456 shows as about 46 percent in the
            // current culture's style.
            achievementEntry.AchievementCompletionPercentageText.text = string.Format("{0:P0}", completion);
        }
        else
        {
            // Non-percentage achievements get a single space instead of a number.
            achievementEntry.AchievementCompletionPercentageText.text = " ";
        }

        // Reaching 1 or more replaces either text above with the localized complete label.
        if (completion >= 1.0f)
        {
            achievementEntry.AchievementCompletionPercentageText.text = Localization.GetTranslation(completeKey);
        }

        // The unlocked icon needs both a save entry for this ID and a true achieved flag on it; a
        // missing entry counts as locked.
        if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().AchievedAchievements.ContainsKey(achievement.ID))
        {
            if (GameManager.GetMainPlayer().GetPlayerProfile().GetData().AchievedAchievements[achievement.ID].achieved)
            {
                achievementEntry.AchievementImage.sprite = unlockedSprite;
            }
            else
            {
                achievementEntry.AchievementImage.sprite = lockedSprite;
            }
        }
        else
        {
            achievementEntry.AchievementImage.sprite = lockedSprite;
        }
    }
}
