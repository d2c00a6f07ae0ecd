using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J1 start-up and J2 save profile.</summary>
public class StartupTests
{
    [Fact]
    public void BootInitializesTheGame()
    {
        Harness.Boot();

        Assert.Equal(System.Enum.GetValues(typeof(eStatisticType)).Length, GameManager.Statistics.Count);
        Assert.Contains(Harness.Log, line => line.Contains("newPlayer"));
        Assert.Contains(Harness.Log, line => line.Contains("gameStarted"));
        Assert.Equal(GameDatabase.Instance.Achievements.Count, AchievementDisplayController.Instance.ContentTransform.childCount);
        Assert.DoesNotContain(Harness.Log, line => line.StartsWith("Exception") || line.StartsWith("Error"));
    }
}
