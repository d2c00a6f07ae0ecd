using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays a level as the engine would: the level's scenes hold the test level (tests/Resources/Scenes/Level.json:
/// LevelInfo with its timers and animations, a player spawn node, ground and an end zone), LevelManager loads
/// the primary scene, and the countdown clip's SetGameInProgress event starts play.
/// </summary>
public static class LevelHarness
{
    /// <summary>Boots, loads the level for the character and runs it to InProgress; returns the running game mode.</summary>
    public static GameMode Play(eGameDatabaseLevels level, eGameDatabaseCharacters character, Action<LevelInfo> build = null, params eGameDatabaseUpgrades[] bought)
    {
        return Play("Scenes/Level", level, character, build, bought);
    }

    /// <summary>As Play, with the level's primary scene built from the prefab at <paramref name="scene"/>.</summary>
    public static GameMode Play(string scene, eGameDatabaseLevels level, eGameDatabaseCharacters character, Action<LevelInfo> build = null, params eGameDatabaseUpgrades[] bought)
    {
        GameMode gameMode = Load(scene, level, character, build, bought);
        gameMode.SendMessage("SetGameInProgress");
        EngineHost.RunFrame();
        return gameMode;
    }

    /// <summary>
    /// Boots, buys the upgrades and loads the level for the character up to the countdown (WaitingToStartGame).
    /// <paramref name="build"/> adds to the level scene as it loads (its LevelInfo is passed).
    /// </summary>
    public static GameMode Load(eGameDatabaseLevels level, eGameDatabaseCharacters character, Action<LevelInfo> build = null, params eGameDatabaseUpgrades[] bought)
    {
        return Load("Scenes/Level", level, character, build, bought);
    }

    /// <summary>As Load, with the level's primary scene built from the prefab at <paramref name="scene"/>.</summary>
    public static GameMode Load(string scene, eGameDatabaseLevels level, eGameDatabaseCharacters character, Action<LevelInfo> build = null, params eGameDatabaseUpgrades[] bought)
    {
        Harness.Boot();
        foreach (eGameDatabaseUpgrades upgrade in bought)
        {
            GameManager.GetMainPlayer().GetPlayerProfile().GetData().Upgrades[upgrade.ToString()] = true;
        }
        LevelGameDatabaseEntry entry = GameDatabase.Instance.GetLevel(level);
        EngineHost.RegisterSceneBuilder(entry.PrimaryScene.ToString(), loaded =>
        {
            LevelInfo levelInfo = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(scene)).GetComponent<LevelInfo>();
            if (build != null)
            {
                build(levelInfo);
            }
        });
        GameManager.SelectedLevel = level;
        GameManager.SelectedCharacter = character;
        LevelManager.Instance.LoadLevel(entry.PrimaryScene);
        Assert.True(EngineHost.RunUntil(() => !LevelManager.Instance.IsLoadingLevel(), 3000));
        return GameManager.ActiveGameMode;
    }

    /// <summary>The player's controller in the running game.</summary>
    public static PlayerController Player
    {
        get { return GameManager.ActiveGameMode.GameState.PlayerStates[0].PlayerController; }
    }
}
