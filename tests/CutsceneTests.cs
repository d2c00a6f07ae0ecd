/*
 * Tests cutscenes, the tutorial countdown, the time portal and two Spine animation helpers. Most
 * steps are started with SendMessage, naming the method an animation event would call, and private
 * fields are read through Harness.Get. The first three tests run inside a level; the last two
 * build their objects without one, from the G6/Animated prefab and from a rig made by hand, to
 * check track use in SkeletonAnimation.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

/// <summary>J23 cutscenes, tutorial and time portal.</summary>
public class CutsceneTests
{
    [Fact]
    public void CutsceneShowsTheCharactersSkinAndEndsOnATouch()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_captainman);
        // Replaces the level's cutscene list: slot 0 plays the animation and slot 1 only jumps to
        // its end. The test reads the cutscene components in the same order as the slots.
        Harness.Set(gameMode.LevelInfos[0], "cutsceneAnimations", new[] { new CutsceneObjects { cutsceneAnimation = "DrMinyakCutscene" }, new CutsceneObjects { jumpToEnd = true } });

        gameMode.SendMessage("PlayCutscene", 0);
        Cutscene[] cutscenes = gameMode.GetComponentsInChildren<Cutscene>();
        SkeletonGraphic graphic = cutscenes[0].GetComponentInChildren<SkeletonGraphic>();
        Image overlay = cutscenes[0].transform.Find("FadeOverlay").GetComponent<Image>();
        // The Spine skin comes from the playing character, here Captain Man.
        Assert.Equal("captainman", graphic.Skeleton.Skin.Name);
        // The cutscene pauses the game by setting the time scale to zero.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(overlay.enabled);

        // Once the animation has completed, a touch held from before does not end it; a new one does.
        EngineHost.RunFrame();
        // A Stationary phase stands for a touch held from before, so it must not end the cutscene.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Stationary });
        EngineHost.RunFrame();
        Assert.Equal(0f, Time.timeScale);
        // A touch that begins now ends it: time runs again and both the overlay and the graphic
        // turn off.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Began });
        EngineHost.RunFrame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(overlay.enabled);
        Assert.False(graphic.enabled);

        // A slot that jumps to the end only raises the end event.
        int ended = 0;
        // Listens on the cutscene's private end event to count how often it fires.
        Harness.Get<UnityEngine.Events.UnityEvent>(cutscenes[1], "onCutsceneEndEvent").AddListener(() => ended++);
        gameMode.SendMessage("PlayCutscene", 1);
        Assert.Equal(1, ended);
        Assert.Equal(1f, Time.timeScale);
        // The jump-to-end slot never builds a skeleton graphic.
        Assert.Null(cutscenes[1].GetComponentInChildren<SkeletonGraphic>());
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TutorialCountdownSaysReadySetGoAndShowsItsText()
    {
        // Load rather than Play leaves the level before its countdown, so the test can step
        // through it.
        GameMode gameMode = LevelHarness.Load(eGameDatabaseLevels.level_tutorial, eGameDatabaseCharacters.character_kiddanger);
        // The portal prefab supplies the TutorialController used for the tutorial text.
        TutorialController tutorial = Object.Instantiate(Resources.Load<GameObject>("G6/Portal")).GetComponentInChildren<TutorialController>();
        Text introText = Harness.Get<Text>(gameMode, "introText");
        SoundPlayer announcer = gameMode.GetComponent<SoundPlayer>();

        // For each step the announcer clip path and the text key are built from the name: "Ready"
        // gives Audio/VO/Announcer/Ready and key_countdown_ready.
        foreach (string step in new[] { "Ready", "Set", "Go" })
        {
            gameMode.SendMessage("PlayTutorial" + step);
            Assert.Equal("Audio/VO/Announcer/" + step, BossTests.LastClip(announcer));
            gameMode.SendMessage("ChangeText", "key_countdown_" + step.ToLowerInvariant());
            Assert.StartsWith(step, introText.text);
            EngineHost.RunFrame();
        }
        gameMode.SendMessage("SetGameInProgress");
        EngineHost.RunFrame();

        tutorial.SendMessage("SetText", "key_tutorial_jump");
        Text tutorialText = tutorial.GetComponentInChildren<Text>();
        // The text shown comes from the key's translation, not the key itself.
        Assert.Equal("Tap to jump!", tutorialText.text);

        // Hidden while paused, shown again on resume; ClearText empties it.
        gameMode.PauseGame();
        Assert.False(tutorialText.gameObject.activeSelf);
        gameMode.ResumeGame();
        Assert.True(tutorialText.gameObject.activeSelf);
        tutorial.SendMessage("ClearText");
        Assert.Equal("", tutorialText.text);

        // The first success screen shows the coin tutorial once.
        Assert.True(EngineHost.RunUntil(() => gameMode.GameState.StateMachine.CurrentState == eGameState.EndAnimation, 3000));
        gameMode.SendMessage("GoToWaitingToPostGame");
        SuccessMenuController success = Object.FindObjectOfType<SuccessMenuController>();
        // Moving the success menu to its Complete stage is what shows the coin tutorial.
        success.SendMessage("ChangeStage", "Complete");
        EngineHost.RunFrame();
        SuccessScreenTutorialController successTutorial = success.GetComponentInChildren<SuccessScreenTutorialController>();
        Assert.True(successTutorial.transform.Find("Overlay").gameObject.activeSelf);
        Assert.Equal("Audio/VO/Tutorial/UseCoins", BossTests.LastClip(successTutorial.GetComponent<SoundPlayer>()));
        // The profile flag that is set here is what keeps the screen from showing again.
        Assert.True(GameManager.GetMainPlayer().GetPlayerProfile().GetData().HasSuccessScreenBeenDisplayedOnce);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void TimePortalLocksThePlayerAndStopsTheTimer()
    {
        GameMode gameMode = LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        GameObject portal = Object.Instantiate(Resources.Load<GameObject>("G6/Portal"));
        Transform pawn = LevelHarness.Player.Pawn.transform;
        Transform camera = LevelHarness.Player.FollowCamera.MainCamera.transform;
        // Lets the pawn run past x 6 before the portal takes over.
        Assert.True(EngineHost.RunUntil(() => pawn.position.x > 6f, 300));

        // Locking the player also keeps the master mixer on its Default snapshot, sets the HUD's
        // game-over flag and hides the intro and tutorial texts.
        portal.SendMessage("LockPlayer");
        Assert.True(LevelHarness.Player.IsInputLocked);
        AudioMixer master = SoundGroupDatabase.Instance.GetSoundGroup(eSoundGroup.Master).MixerGroup.audioMixer;
        Assert.Equal("Default", master.ActiveSnapshot.name);
        Assert.True(LevelHarness.Player.HUD.GetComponent<Animator>().GetBool("isGameOver"));
        Assert.False(Harness.Get<Text>(gameMode, "introText").gameObject.activeSelf);
        Assert.False(portal.GetComponentInChildren<TutorialController>().transform.Find("Text").gameObject.activeSelf);

        // The camera stops at the portal while the player runs in; then the player stops and the timer too.
        portal.SendMessage("ZeroOutCamera");
        // Asks for a zoom of 2, which the check further down reads back.
        portal.SendMessage("Zoom", 2f);
        portal.SendMessage("AllowToStopCamera");
        EngineHost.RunSeconds(1f);
        Assert.True(pawn.position.x > 10f);
        // Once stopping is allowed, the camera holds at the portal's x while the pawn runs on past
        // 10.
        Assert.Equal(portal.transform.position.x, camera.position.x);
        portal.SendMessage("EndCutsceneStart");
        GameAnimation boss = portal.GetComponentInChildren<GameAnimation>();
        Assert.Equal(eAnimations.Disgruntled, boss.CurrentAnim);
        Assert.Equal("G6/Disgruntled", BossTests.LastClip(boss.GetComponent<SoundPlayer>()));
        // Timer and position are noted here so the next second can show both have stopped.
        float timeLeft = gameMode.GameState.Timer.TimeLeft, x = pawn.position.x;
        EngineHost.RunSeconds(1f);
        Assert.Equal(timeLeft, gameMode.GameState.Timer.TimeLeft);
        Assert.Equal(x, pawn.position.x, 1);
        // The zoom asked for earlier has settled at 2, checked to one decimal.
        Assert.Equal(2f, LevelHarness.Player.FollowCamera.ZoomComponent.ZoomAmount, 1);

        // The boss escapes and the player runs on.
        portal.SendMessage("EndCutsceneBossEscape");
        portal.SendMessage("EndCutsceneEnd");
        // After the escape and the end of the cutscene, the boss object is hidden and the pawn
        // moves more than 1 unit on.
        EngineHost.RunSeconds(0.5f);
        Assert.False(boss.gameObject.activeSelf);
        Assert.True(pawn.position.x > x + 1f);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void SceneAnimationHelpersPlayTheirAnimations()
    {
        Harness.Reset();
        GameObject scene = Object.Instantiate(Resources.Load<GameObject>("G6/Animated"));
        // Local helper returning the Spine animation state of the named child rig.
        Spine.AnimationState Track(string rig) => scene.transform.Find(rig).GetComponent<SkeletonAnimation>().AnimationState;

        // ThreatenOnce plays the attack once: it runs to its end instead of restarting every frame.
        scene.GetComponentInChildren<ThreatenOnce>().threatening = true;
        EngineHost.RunFrame();
        // The attack entry on track 0, kept so later checks can tell whether it was replaced.
        Spine.TrackEntry threat = Track("Threaten").GetCurrent(0);
        Assert.Equal("attack", threat.Animation.Name);
        EngineHost.RunFrames(3);
        // Three frames later the same entry is still playing, so the attack was not restarted, and
        // it has reached its end.
        Assert.Same(threat, Track("Threaten").GetCurrent(0));
        Assert.True(threat.IsComplete);

        // PlayAdditiveAnimation starts its animation with the additive layer on track 1.
        Assert.Equal("run", Track("Additive").GetCurrent(0).Animation.Name);
        Assert.Equal("blink", Track("Additive").GetCurrent(1).Animation.Name);

        // RandomAnimation replays the attack after 0.5 to 1 s; FadeOut waits 0.5 s, fades, then removes its parent.
        Image fade = scene.transform.Find("Fade/Image").GetComponent<Image>();
        // About 0.45 s in: before the earliest replay at 0.5 s, and the fade is still fully
        // opaque.
        EngineHost.RunSeconds(0.4f);
        Assert.Same(threat, Track("Threaten").GetCurrent(0));
        Assert.Equal(1f, fade.color.a);
        // About 1.15 s in, past the 1 s limit, so a new attack entry has replaced the first and
        // the fade has begun.
        EngineHost.RunSeconds(0.7f);
        Assert.NotSame(threat, Track("Threaten").GetCurrent(0));
        Assert.True(fade.color.a < 1f);
        EngineHost.RunSeconds(0.5f);
        // After about 1.65 s the Fade child is gone; Unity's == null also covers a destroyed
        // object.
        Assert.True(scene.transform.Find("Fade") == null);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AnAnimationOnTrack1KeepsPlayingAndNothingPlaysBeforeTheFirstAnimation()
    {
        Harness.Reset();
        GameObject rig = new GameObject("Rig");
        // Inactive so the private fields are set before GameAnimation activates.
        rig.SetActive(false);
        SkeletonAnimation skeleton = rig.AddComponent<SkeletonAnimation>();
        GameAnimation anim = rig.AddComponent<GameAnimation>();
        Harness.Set(anim, "skeletonAnimation", skeleton);
        // Run names Hurt as its additive; Hurt plays "blink" on track 1; Idle has no additive.
        Harness.Set(anim, "animationProperties", new List<AnimationParameters> {
            new AnimationParameters { Type = eAnimations.Run, Name = "run", AdditiveAnimationType = eAnimations.Hurt },
            new AnimationParameters { Type = eAnimations.Hurt, Name = "blink", Track = 1 },
            new AnimationParameters { Type = eAnimations.Idle, Name = "idle" } });
        rig.SetActive(true);
        // Nothing is playing until the first PlayAnimation call.
        Assert.False(anim.IsPlaying());

        // Hurt keeps the default additive type (Stop): it plays on track 1, as Run's additive or alone; Idle empties track 1.
        Assert.True(anim.PlayAnimation(eAnimations.Run));
        // Playing Run also starts its additive, blink, on track 1.
        Assert.Equal("blink", skeleton.AnimationState.GetCurrent(1).Animation?.Name);
        Assert.True(anim.PlayAnimation(eAnimations.Idle));
        // Idle leaves an entry on track 1 but with no animation in it.
        Assert.Null(skeleton.AnimationState.GetCurrent(1).Animation);
        Assert.True(anim.PlayAnimation(eAnimations.Hurt));
        // Hurt played alone still goes to track 1.
        Assert.Equal("blink", skeleton.AnimationState.GetCurrent(1).Animation?.Name);
        Assert.True(anim.IsPlaying());
        Harness.AssertNoFaults();
    }
}
