/*
 * Boots the game once and walks every value of each lookup enum through its database, checking
 * that the entry found carries the enum's own name, so a reordered or missing entry fails here.
 * Factory objects are found by using the enum's integer as an index into a path list. Scenes are
 * loaded by using the enum's integer as a build index. A closing check fails the test if anything
 * in the walk logged a warning, error or exception.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The data the code loads: every lookup by enum finds its entry (the enums' values index the data's lists).</summary>
public class DataTests
{
    [Fact]
    public void EveryEnumValueFindsItsEntry()
    {
        Harness.Boot();
        GameDatabase database = GameDatabase.Instance;
        foreach (eGameDatabaseWorlds world in Enum.GetValues(typeof(eGameDatabaseWorlds)))
        {
            Assert.Equal(world.ToString(), database.GetWorld(world).ID);
        }
        foreach (eGameDatabaseLevels level in Enum.GetValues(typeof(eGameDatabaseLevels)))
        {
            // None has no level entry, so it is skipped.
            if (level != eGameDatabaseLevels.None)
            {
                Assert.Equal(level.ToString(), database.GetLevel(level).ID);
                // A level's PrimaryScene must be a defined eScene so that loading it through that
                // enum cannot miss.
                Assert.True(Enum.IsDefined(typeof(eScene), database.GetLevel(level).PrimaryScene));
            }
        }
        foreach (eGameDatabaseCharacters character in Enum.GetValues(typeof(eGameDatabaseCharacters)))
        {
            Assert.Equal(character.ToString(), database.GetCharacter(character).ID);
        }
        foreach (eGameDatabasePowerups powerup in Enum.GetValues(typeof(eGameDatabasePowerups)))
        {
            Assert.Equal(powerup.ToString(), database.GetPowerup(powerup).ID);
        }
        foreach (eGameDatabaseUpgrades upgrade in Enum.GetValues(typeof(eGameDatabaseUpgrades)))
        {
            Assert.Equal(upgrade.ToString(), database.GetUpgrade(upgrade).ID);
        }
        foreach (eFactoryObjects factoryObject in Enum.GetValues(typeof(eFactoryObjects)))
        {
            string path = FactoryDatabase.Instance.FactoryObjects[(int)factoryObject];
            Assert.Equal(factoryObject.ToString(), Resources.Load<GameObject>(path).name);
        }
        foreach (eSoundGroup group in Enum.GetValues(typeof(eSoundGroup)))
        {
            Assert.Equal(group.ToString(), SoundGroupDatabase.Instance.GetSoundGroup(group).Name);
        }
        foreach (eScene scene in Enum.GetValues(typeof(eScene)))
        {
            SceneManager.LoadScene((int)scene);
            // SceneManager.LoadScene completes on the next frame, so one frame must run before the
            // active scene's name is read.
            EngineHost.RunFrame();
            Assert.Equal(scene.ToString(), SceneManager.GetActiveScene().name);
        }
        Assert.DoesNotContain(Harness.Log, line => line.StartsWith("Warning") || line.StartsWith("Error") || line.StartsWith("Exception"));
    }
}
