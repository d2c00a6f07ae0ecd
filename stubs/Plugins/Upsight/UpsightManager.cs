// Stand-in for the Upsight marketing SDK (Upsight): the reward callback the SDK makes into the game. No ad
// is shown, so a reward is granted only when a test calls GrantRewardForTest.
using UnityEngine;

/// <summary>The SDK's calls into the game.</summary>
public static class UpsightManager
{
    /// <summary>
    /// Test hook: a watched ad grants that reward. The SDK calls into the game by message name,
    /// "OnRewardReceived" with the reward, on every active object.
    /// </summary>
    public static void GrantRewardForTest(UpsightReward reward)
    {
        foreach (GameObject receiver in Object.FindObjectsOfType<GameObject>())
        {
            receiver.SendMessage("OnRewardReceived", reward, SendMessageOptions.DontRequireReceiver);
        }
    }
}
