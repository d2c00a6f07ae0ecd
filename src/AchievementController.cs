/*
 * Queues achievements announced by the static completion event and shows them one at a time.
 * Update checks each frame whether the display animation has stopped. If it has, it hides the
 * panel, and when something is waiting it dequeues the next entry, fills both texts, reshows the
 * panel and replays the clip. The handler is attached only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementController : MonoBehaviour 
{
    [SerializeField]
    private Text achievementText;
    [SerializeField]
    private Text descriptionText;
    [SerializeField]
    private Animation player;
    [SerializeField]
    private AnimationClip achievementDisplayAnimation;
    [SerializeField]
    private GameObject uiObject;

    private Queue<Achievement> achievementsToDisplay = new Queue<Achievement>();

    private void OnEnable()
    {
        Achievement.OnAchievementCompleted += OnAchievementComplete;
    }

    private void OnDisable()
    {
        Achievement.OnAchievementCompleted -= OnAchievementComplete;
    }

    void Update()
    {
        if (!player.isPlaying)
        {
            uiObject.SetActive(false);

            if (achievementsToDisplay.Count > 0)
            {
                uiObject.SetActive(true);

                Achievement achievement = achievementsToDisplay.Dequeue();

                achievementText.text = achievement.Name;
                descriptionText.text = achievement.Description;
                player.Play(achievementDisplayAnimation.name);
            }
        }
    }

    private void OnAchievementComplete(Achievement achievement)
    {
        achievementsToDisplay.Enqueue(achievement);
    }
}
