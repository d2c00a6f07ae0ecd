// Stand-in for the Upsight marketing SDK (Upsight): the callbacks the SDK raises. No ad is shown,
// so a reward is raised only when a test calls GrantRewardForTest.
using System;

/// <summary>Events raised by the SDK.</summary>
public static class UpsightManager
{
    /// <summary>Raised when a billboard grants a reward.</summary>
    public static event Action<UpsightReward> RewardReceived;

    /// <summary>Test hook: raises <see cref="RewardReceived"/> with that reward, as a watched ad would.</summary>
    public static void GrantRewardForTest(UpsightReward reward)
    {
        RewardReceived?.Invoke(reward);
    }
}
