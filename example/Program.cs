using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for the boot scene (see README). The scene holds an IntroController
/// and the AchievementDisplayController that IntroController.Start initializes; the engine's frames run
/// their messages. The game's log goes to the console as it is written; a summary of the loaded profile ends it.
/// PlayerPrefs live in EngineHost.PersistentDataPath (env GAME_PERSISTENT_DATA_PATH, else
/// ~/.local/share/platformer-game), so a second run loads the profile the first one saved.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int errors = 0;
        EngineHost.LogMessage += (type, message) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                errors++;
            }
        };

        EngineHost.Reset();
        Console.WriteLine("Profile folder: " + EngineHost.PersistentDataPath);

        // The boot scene's objects, as the scene holds them.
        new GameObject("Intro").AddComponent<IntroController>();
        AchievementDisplayController display = new GameObject("AchievementDisplay").AddComponent<AchievementDisplayController>();
        display.ContentTransform = new GameObject("Content", typeof(RectTransform)).GetComponent<RectTransform>();
        display.ContentTransform.SetParent(display.transform, false);

        // Start runs on the first frame; start-up is done once the game manager holds the main player.
        if (!EngineHost.RunUntil(() => GameManager.PlayerInfos.Count > 0 && GameManager.Statistics.Count > 0, 60))
        {
            Console.WriteLine("Start-up did not finish.");
            return 1;
        }
        EngineHost.RunFrame();

        SaveData data = GameManager.GetMainPlayer().GetPlayerProfile().GetData();
        Console.WriteLine("Profile: coins " + data.CoinsCollected
            + ", world " + data.SelectedWorld
            + ", level " + data.SelectedLevel
            + ", character " + data.SelectedCharacter);
        Console.WriteLine("Statistics wired: " + GameManager.Statistics.Count
            + ", achievements: " + GameDatabase.Instance.Achievements.Count
            + " (" + display.ContentTransform.childCount + " list entries)");
        return errors == 0 ? 0 : 1;
    }
}
