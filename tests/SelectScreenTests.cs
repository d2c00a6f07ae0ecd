/*
 * Builds the LevelSelect scene in code and tests its world, level, character and powerup panels.
 * G2Scene makes each referenced object as a child carrying the needed component. It writes the
 * controllers' serialized fields through Harness.Set while the root is inactive, then activates
 * the root so the controllers wake with their references in place. It also wraps profile access,
 * the profile read back from PlayerPrefs, emblem setup, animation events and log checks.
 * SelectScreenTests drive the panels' click handlers and slide events, then check selection,
 * locks, unlocks and what is saved or logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static eGameDatabaseCharacters;
using static eGameDatabaseLevels;
using static eGameDatabaseWorlds;
using static G2Scene;
using State = CommonLevelSelectUIController.eLevelSelectState;

/// <summary>What the LevelSelect and Store scenes hold, built as a scene load does: fields set before the objects wake.</summary>
static class G2Scene
{
    /// <summary>A child object with a component of that type (a Button with its Image).</summary>
    public static Component Part(Transform parent, Type type)
    {
        // Each part gets a RectTransform, as UI objects do.
        GameObject go = new GameObject(type.Name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        // A Button also needs an Image to draw.
        if (type == typeof(Button))
        {
            go.AddComponent<Image>();
        }
        // GameObject is not a component and a RectTransform is already there, so for those two
        // types the transform is returned.
        return type == typeof(GameObject) || type == typeof(RectTransform) ? go.transform : go.AddComponent(type);
    }

    public static T Part<T>(Component parent) where T : Component => (T)Part(parent.transform, typeof(T));

    /// <summary>Button data records, each reference on a child object of its own.</summary>
    public static T[] Fill<T>(Component parent, int count) where T : new() => Enumerable.Range(0, count).Select(i =>
    {
        // One record per index, with each public field getting a child object of its own.
        T data = new T();
        foreach (FieldInfo f in typeof(T).GetFields())
        {
            Component part = Part(parent.transform, f.FieldType);
            // Emblem displays get three Image children in their emblems field.
            if (part is UIEmblems emblems)
            {
                Harness.Set(emblems, "emblems", new[] { Part<Image>(part), Part<Image>(part), Part<Image>(part) });
            }
            // GameObject fields take the part's object; every other field takes the component
            // itself.
            f.SetValue(data, f.FieldType == typeof(GameObject) ? part.gameObject : (object)part);
        }
        return data;
    }).ToArray();

    /// <summary>Sets serialized fields: name, value, name, value...</summary>
    public static T Set<T>(T target, params object[] pairs)
    {
        // Pairs are read two at a time, so the list must have an even length; an odd one indexes
        // past its end.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            Harness.Set(target, (string)pairs[i], pairs[i + 1]);
        }
        return target;
    }

    /// <summary>
    /// Sound players get an empty list of sound packs.
    /// </summary>
    public static SoundPlayer Sound(Component parent) => Set(Part<SoundPlayer>(parent), "soundPacks", new SoundPack[0]);

    /// <summary>The rewarded-ad controller these scenes hold.</summary>
    public static void Rewards() => new GameObject("UpsightRewardController").AddComponent<UpsightRewardController>();

    /// <summary>The LevelSelect scene: the common controller with the world, level and powerup panels.</summary>
    public static CommonLevelSelectUIController LevelSelect(State startup)
    {
        // The startup state is static and is set before the root wakes.
        CommonLevelSelectUIController.StartupState = startup;
        Rewards();
        GameObject root = new GameObject("LevelSelect");
        // Built inactive so the controllers' Awake and OnEnable wait until every field below is
        // written.
        root.SetActive(false);
        CommonLevelSelectUIController common = root.AddComponent<CommonLevelSelectUIController>();
        Transform t = root.transform;
        // Order matters: indices 0, 1 and 2 are the world, level and powerup panels in the wiring
        // below.
        SlideableUIController[] panels = new[] { typeof(WorldSelectController), typeof(LevelSelectController), typeof(PowerupSelectController) }
            .Select(type => (SlideableUIController)Part(t, type)).ToArray();
        foreach (SlideableUIController panel in panels)
        {
            Set(panel, "commonUIController", common, "animationComponent", panel.gameObject.AddComponent<Animation>(), "soundPlayer", Sound(panel));
        }
        Set(common, "worldSelectController", panels[0], "levelSelectController", panels[1], "powerupSelectController", panels[2],
            "worldSelectTransform", panels[0].transform, "levelSelectTransform", panels[1].transform, "powerupSelectTransform", panels[2].transform,
            "coinText", Part<Text>(t), "storeButton", Part<Button>(t), "achievementButton", Part<Button>(t), "coinRewardButton", Part<Button>(t));
        // Seven world, four level, two character and five powerup button records are made, with no
        // icon data.
        Set(panels[0], "worldButtonData", Fill<WorldButtonData>(t, 7), "worldIconData", new WorldIconData[0], "worldUnlockTutorialAnimation", Part<Animator>(t));
        Set(panels[1], "levelButtonData", Fill<LevelButtonData>(t, 4), "levelIconData", new LevelIconData[0],
            "characterButtonData", Fill<CharacterButtonData>(t, 2), "captainManUnlockAnimation", Part<Animator>(t));
        Set(panels[2], "descriptionText", Part<Text>(t), "powerupButtonData", Fill<PowerupButtonData>(t, 5), "powerupIconData", new PowerupIconData[0]);
        // Activation wakes the whole tree with the references in place.
        root.SetActive(true);
        return common;
    }

    /// <summary>
    /// The field name is the type name with its first letter lower-cased: PowerupSelectController
    /// reads powerupSelectController, as wired in LevelSelect.
    /// </summary>
    public static T Panel<T>(this CommonLevelSelectUIController common) => Harness.Get<T>(common, char.ToLower(typeof(T).Name[0]) + typeof(T).Name.Substring(1));

    /// <summary>Fires animation events on the panel, as its slide clip would.</summary>
    public static void Event(Component panel, params string[] names)
    {
        foreach (string name in names)
        {
            // SendMessage calls the named method on every component of the panel's object.
            panel.gameObject.SendMessage(name);
        }
    }

    public static PlayerProfile Profile => GameManager.GetMainPlayer().GetPlayerProfile();

    public static SaveData Data => Profile.GetData();

    /// <summary>The profile as saved in PlayerPrefs.</summary>
    public static SaveData Saved()
    {
        // A fresh profile loaded from storage shows what was saved, not the in-memory data.
        PlayerProfile profile = new PlayerProfile("profile0");
        profile.LoadProfile();
        return profile.GetData();
    }

    /// <summary>
    /// The count becomes three flags: 2 gives true, true, false, and any count above three acts as
    /// three.
    /// </summary>
    public static void Emblems(string level, int count, eGameDatabaseCharacters character = eGameDatabaseCharacters.character_kiddanger) =>
        GameDatabase.Instance.SetLevelEmblemCount(Profile, character, level, new[] { count > 0, count > 1, count > 2 });

    public static bool Loading => LevelManager.Instance.IsLoadingLevel();

    /// <summary>
    /// Polls until the active scene has that name.
    /// </summary>
    public static bool SceneLoads(string name) => EngineHost.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == name);

    /// <summary>
    /// Passes when a single log line contains every part.
    /// </summary>
    public static void Logged(params string[] parts) => Assert.Contains(Harness.Log, line => parts.All(line.Contains));

    public static void NoExceptions() => Harness.AssertNoFaults();
}

/// <summary>J5 world select, J6 level and character select and the panels' states.</summary>
public class SelectScreenTests
{
    [Fact]
    public void UnlockedWorldIsSelectedAndThePanelSlidesToLevelSelect()
    {
        Harness.Boot();
        CommonLevelSelectUIController common = LevelSelect(State.WORLD);
        WorldSelectController world = common.Panel<WorldSelectController>();
        // Clicking world 2 leaves the selection at world_prehistory.
        world.OnWorld2ButtonClicked();
        Assert.Equal(world_prehistory, GameManager.SelectedWorld);

        GameManager.SelectedWorld = world_tutorial;
        // The state stays WORLD until the slide-out events fire. Those events then set the world
        // and move to LEVEL.
        world.OnWorld1ButtonClicked();
        Assert.Equal(State.WORLD, common.LevelSelectionState.CurrentState);
        Event(world, "OnSlideOutAnimationStart", "OnSlideOutBounce", "OnSlideOutAnimationEnd");
        Assert.Equal(world_prehistory, GameManager.SelectedWorld);
        Assert.Equal(State.LEVEL, common.LevelSelectionState.CurrentState);
        // One frame lets both panels' screen-tracking logs be written.
        EngineHost.RunFrame();
        Logged("TrackState Menu Screen", "pageName=Level Selection Menu");
        Logged("TrackState Menu Screen", "pageName=World Selection Menu");
        NoExceptions();
    }

    [Fact]
    public void WorldButtonsShowLocksAndEmblemCountsAndUnlocksAreViewedOnce()
    {
        Harness.Boot();
        Emblems("level_prehistory01", 2);
        Emblems("level_prehistory02", 1, character_captainman);
        Emblems("level_tutorial", 1);
        Emblems("level_tutorial", 3, character_captainman);
        // Emblems for both characters and a beaten boss level set what the world buttons show and
        // unlock.
        GameDatabase.Instance.SetLevelFlag(Profile, level_prehistoryBoss, eUnlockFlag.LevelBeaten);
        WorldSelectController world = LevelSelect(State.WORLD).Panel<WorldSelectController>();
        WorldButtonData[] buttons = Harness.Get<WorldButtonData[]>(world, "worldButtonData");

        Assert.Equal(new[] { "1/3", "3/24", "0/24" }, buttons.Take(3).Select(b => b.UnlockCountText.text));
        // Of buttons 1 to 4, the first two are unlocked and the last two are locked.
        Assert.Equal(new[] { false, false, true, true }, buttons.Skip(1).Take(4).Select(b => b.LockImage.gameObject.activeSelf));
        // The newly unlocked third world is saved as unlocked and flagged for its unlock
        // animation, and nothing stays unviewed.
        Assert.True(buttons[2].animator.GetBool("viewUnlock"));
        Assert.Contains("world_western", Saved().DatabaseEntryUnlocks);
        Assert.Empty(Saved().UnviewedDatabaseEntryUnlocks);
        Logged("TrackState Feature Unlocked", "featureName=world_western");

        // Finishing the slide-in clears the animation flag and hides the lock.
        Event(world, "OnSlideInAnimationStart", "OnSlideInAnimationEnd");
        Assert.False(buttons[2].animator.GetBool("viewUnlock"));
        Assert.False(buttons[2].LockImage.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void UnlockedLevelGoesToItsPowerupPanelAndALockedOneIsRefused()
    {
        Harness.Boot();
        GameManager.SelectedLevel = level_tutorial;
        CommonLevelSelectUIController common = LevelSelect(State.LEVEL);
        LevelSelectController level = common.Panel<LevelSelectController>();
        // With the tutorial selected, level 2's button leaves the selection unchanged.
        level.OnPlayLevel2Clicked();
        Assert.Equal(level_tutorial, GameManager.SelectedLevel);

        // Level 1 reaches the powerup panel on the bounce event alone. It hides the store button
        // and records the visit without loading the level.
        level.OnPlayLevel1Clicked();
        Event(level, "OnSlideOutBounce");
        Assert.Equal(level_prehistory01, GameManager.SelectedLevel);
        Assert.Equal(State.POWERUP, common.LevelSelectionState.CurrentState);
        Assert.False(Harness.Get<Button>(common, "storeButton").gameObject.activeSelf);
        Assert.True(Saved().HasPowerupScreenBeenVisited);
        Assert.False(Loading);
        NoExceptions();
    }

    [Fact]
    public void BossAndCharacterButtonsCountEmblemsAndOnceUnlockedSelect()
    {
        Harness.Boot();
        LevelSelectController level = LevelSelect(State.LEVEL).Panel<LevelSelectController>();
        // The fourth level button is the boss.
        LevelButtonData boss = Harness.Get<LevelButtonData[]>(level, "levelButtonData")[3];
        CharacterButtonData[] characters = Harness.Get<CharacterButtonData[]>(level, "characterButtonData");
        // With no emblems, the boss shows 0/4 and the second character 0/6, both locked. Their
        // clicks neither load a level nor change the character.
        Assert.Equal(new[] { "0/4", "0/6" }, new[] { boss.UnlockCountText.text, characters[1].UnlockCountText.text });
        Assert.True(boss.LevelLockImage.gameObject.activeSelf && characters[1].LockImage.gameObject.activeSelf);
        level.OnPlayBossClicked();
        level.OnPlayCharacter2Clicked();
        Assert.False(Loading);
        Assert.Equal(character_kiddanger, GameManager.SelectedCharacter);

        // Three emblems on each of the two prehistory levels unlock both. The slide-in then shows
        // their unlock animation and saves the boss unlock.
        Emblems("level_prehistory01", 3);
        Emblems("level_prehistory02", 3);
        Event(level, "OnSlideInAnimationStart", "OnSlideInAnimationEnd");
        Assert.True(boss.animator.GetBool("viewUnlock") && characters[1].animator.GetBool("viewUnlock"));
        Assert.Contains("level_prehistoryBoss", Saved().DatabaseEntryUnlocks);
        // The second character now becomes selected, takes the check mark and records the world it
        // was picked for.
        level.OnPlayCharacter2Clicked();
        Assert.Equal(character_captainman, GameManager.SelectedCharacter);
        Assert.Equal(new[] { false, true }, characters.Select(b => b.CheckImage.gameObject.activeSelf));
        Assert.Contains("world_prehistory", Data.CaptainManSelectedForWorld);
        // The unlocked boss loads at once and logs the start with its level and character.
        level.OnPlayBossClicked();
        Assert.Equal(level_prehistoryBoss, GameManager.SelectedLevel);
        Assert.True(Loading);
        Assert.True(Saved().HasAnyLevelBeenPlayed);
        Logged("TrackState Level Start", "levelNumber=Prehistory Boss", "characterName=Captain Man");
        NoExceptions();
    }

    /// <summary>
    /// Each row gives the startup state asked for, the selected level, and the state the screen
    /// falls back to.
    /// </summary>
    [Theory]
    [InlineData(State.LEVEL, level_tutorial, State.WORLD)]
    [InlineData(State.POWERUP, level_prehistoryBoss, State.LEVEL)]
    public void StartupStateFallsBackWhenItsPanelWouldBeEmpty(State startup, eGameDatabaseLevels level, State expected)
    {
        Harness.Boot();
        // The world follows the level, so only the panel's content decides the fallback.
        GameManager.SelectedWorld = level == level_tutorial ? world_tutorial : world_prehistory;
        GameManager.SelectedLevel = level;
        Assert.Equal(expected, LevelSelect(startup).LevelSelectionState.CurrentState);
        NoExceptions();
    }

    [Fact]
    public void BackWalksThePanelsAndEscapeLeavesForTheMainMenu()
    {
        Harness.Boot();
        CommonLevelSelectUIController common = LevelSelect(State.POWERUP);
        // From POWERUP, back needs the full slide-out; from LEVEL, the bounce event alone moves to
        // WORLD.
        common.OnBackButtonClicked();
        Event(common.Panel<PowerupSelectController>(), "OnSlideOutAnimationStart", "OnSlideOutBounce", "OnSlideOutAnimationEnd");
        Assert.Equal(State.LEVEL, common.LevelSelectionState.CurrentState);
        common.OnBackButtonClicked();
        Event(common.Panel<LevelSelectController>(), "OnSlideOutBounce");
        Assert.Equal(State.WORLD, common.LevelSelectionState.CurrentState);

        // With no reachable network, the achievement button logs nothing. Once the network is
        // reachable, it records a milestone and shows the achievement display.
        common.OnAchievementButtonClicked();
        Assert.DoesNotContain(Harness.Log, line => line.Contains("[Upsight]"));
        EngineHost.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
        common.OnAchievementButtonClicked();
        Logged("[Upsight] recordMilestoneEvent enter_achievements");
        Assert.True(AchievementDisplayController.Instance.gameObject.activeSelf);
        // Hidden again before Escape, which then loads the main menu and leaves WORLD as the
        // previous state.
        AchievementDisplayController.Instance.gameObject.SetActive(false);
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunFrame();
        Assert.True(Loading);
        Assert.True(SceneLoads("MainMenu"));
        Assert.Equal(State.WORLD, CommonLevelSelectUIController.PreviousState);
        NoExceptions();
    }

    /// <summary>
    /// Builds an entry from JSON. Single quotes in the condition become double quotes, and an empty
    /// condition gives an empty array.
    /// </summary>
    static GameDatabaseEntry Entry(string id, string condition = "") =>
        JsonUtility.FromJson<CharacterGameDatabaseEntry>("{\"id\":\"" + id + "\",\"unlockConditions\":{\"array\":[" + condition.Replace('\'', '"') + "]}}");

    [Fact]
    public void IsLockedDecidesByTheFirstUnlockCondition()
    {
        Harness.Boot();
        PlayerProfile profile = Profile;
        // An entry with no conditions is locked.
        Assert.True(Entry("none").IsLocked(profile));
        // Only the first condition counts: UnlockByDefault unlocks even though a priced purchase
        // follows, and the unlock is saved.
        Assert.False(Entry("default", "{'unlockType':'UnlockByDefault'},{'unlockType':'UnlockByPurchase','price':9}").IsLocked(profile));
        Assert.Contains("default", Saved().DatabaseEntryUnlocks);

        GameDatabaseEntry purchase = Entry("purchase", "{'unlockType':'UnlockByPurchase','price':100}");
        // A purchase unlocks at its price or above: 99 coins is locked, 100 is not.
        Data.CoinsCollected = 99;
        Assert.True(purchase.IsLocked(profile));
        Data.CoinsCollected = 100;
        Assert.False(purchase.IsLocked(profile));

        // A met condition is saved as an unviewed unlock: locked until a select screen has shown it.
        GameDatabaseEntry[] entries =
        {
            Entry("flag", "{'unlockType':'UnlockByFlag','databaseEntry':'Levels','levelCondition':'level_prehistory01','unlockFlag':'LevelBeaten'}"),
            Entry("emblem", "{'unlockType':'UnlockByEmblem','levelEmblemCondition':'level_western01','emblemAmount':2}"),
            Entry("worldEmblem", "{'unlockType':'UnlockByWorldEmblem','worldCondition':'world_western','emblemAmount':3}"),
            Entry("specific", "{'unlockType':'WorldSpecificUnlockByEmblem','emblemAmount':3}"),
        };
        // All below their thresholds: level_western01 has one emblem for the default character,
        // and the three for character_captainman do not count. The western total is 1 + 1 = 2.
        Emblems("level_western01", 3, character_captainman);
        Emblems("level_western01", 1);
        Emblems("level_western02", 1);
        GameManager.SelectedWorld = world_western;
        Assert.All(entries, entry => Assert.True(entry.IsLocked(profile)));
        // Unmet conditions save nothing.
        Assert.Empty(Data.UnviewedDatabaseEntryUnlocks);

        // With the flag set and level_western01 at two, the world total is 2 + 1 = 3. All four
        // conditions are now met, yet the entries stay locked and are saved as unviewed. The
        // world-specific one is saved under its id plus the selected world.
        GameDatabase.Instance.SetLevelFlag(profile, level_prehistory01, eUnlockFlag.LevelBeaten);
        Emblems("level_western01", 2);
        Assert.All(entries, entry => Assert.True(entry.IsLocked(profile)));
        Assert.Equal(new[] { "flag", "emblem", "worldEmblem", "specific_world_western" }, Saved().UnviewedDatabaseEntryUnlocks);
        // For world_prehistory, the world-specific entry is still locked and nothing new is saved.
        GameManager.SelectedWorld = world_prehistory;
        Assert.True(entries[3].IsLocked(profile));
        Assert.Equal(4, Data.UnviewedDatabaseEntryUnlocks.Count);
        // Once the id is among the unlocks, the entry opens.
        Data.DatabaseEntryUnlocks.Add("flag");
        Assert.False(entries[0].IsLocked(profile));
    }

    [Fact]
    public void AWorldWithFewerLevelsThanButtonsStillViewsAndSavesItsUnlocks()
    {
        Harness.Boot();
        Emblems("level_prehistory01", 3);
        Emblems("level_prehistory02", 3);
        // The tutorial world fills fewer than the four level buttons. The panel must still show
        // and save the second character's unlock.
        GameManager.SelectedWorld = world_tutorial;
        LevelSelectController level = LevelSelect(State.WORLD).Panel<LevelSelectController>();
        Event(level, "OnSlideInAnimationStart", "OnSlideInAnimationEnd");
        Assert.True(Harness.Get<CharacterButtonData[]>(level, "characterButtonData")[1].animator.GetBool("viewUnlock"));
        Assert.Contains(GameDatabase.Instance.GetCharacter(character_captainman).GetSaveID(), Saved().DatabaseEntryUnlocks);
        NoExceptions();
    }

    [Fact]
    public void AWorldEmblemUnlockCountsNoEmblemsForACharacterWithoutAnEmblemRecord()
    {
        Harness.Boot();
        // With the default character's emblem record gone, a world condition of one emblem counts
        // zero, stays locked and saves nothing.
        Data.LevelEmblems.Remove(character_kiddanger);
        Assert.True(Entry("worldEmblem", "{'unlockType':'UnlockByWorldEmblem','worldCondition':'world_western','emblemAmount':1}").IsLocked(Profile));
        Assert.Empty(Data.UnviewedDatabaseEntryUnlocks);
    }
}
