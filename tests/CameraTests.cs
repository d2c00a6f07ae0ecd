/*
 * Checks the camera and parallax setup through short play sessions: the follow camera trails the
 * running pawn while the parallax camera copies its position, and a parallax prefab added to the
 * level scrolls back at half the camera's travel and moves groups that fall behind. A second test
 * triggers a shake and a long fall to check the offset, the zoom curve and the return to normal
 * size. A third builds a ParallaxGroup by hand to check that its size spans its sprites.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>J21 camera and parallax.</summary>
public class CameraTests
{
    [Fact]
    public void CameraFollowsTheRunningPlayerAndParallaxScrollsAndWraps()
    {
        // The build callback assigns this, and the lines after Play read it, so the test expects
        // Play to run the callback while the level is being built.
        ParallaxHelper parallax = null;
        LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger, level =>
        {
            // The prefab is instantiated and added to the level's ParallaxHelpers before play
            // starts; the check below expects it to end up parented to the parallax camera.
            parallax = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("G7/Parallax")).GetComponent<ParallaxHelper>();
            level.ParallaxHelpers.Add(parallax);
        });
        PlayerController player = LevelHarness.Player;
        Transform camera = player.FollowCamera.MainCamera.transform, parallaxCamera = player.ParallaxCamera.MainCamera.transform;
        Transform[] groups = { parallax.transform.GetChild(0), parallax.transform.GetChild(1), parallax.transform.GetChild(2) };
        // Taken before any time runs, this is the baseline for the camera's travel and for the
        // parallax offset.
        Vector3 start = camera.position;
        Assert.Same(parallaxCamera, parallax.transform.parent);

        EngineHost.RunSeconds(2.5f);

        // Smooth follow: the offset target (3 ahead, 2 up) less the damping lag at running speed.
        Vector3 pawn = player.Pawn.transform.position;
        // More than 10 units in 2.5 s shows the camera is moving with the runner, not only
        // settling onto it.
        Assert.True(camera.position.x - start.x > 10f);
        // The upper bound is the 3-unit lead; the lower bound allows up to 1.5 units of damping
        // lag behind the pawn.
        Assert.InRange(camera.position.x, pawn.x - 1.5f, pawn.x + 3f);
        Assert.Equal(pawn.y + 2f, camera.position.y, 2);
        Assert.Equal(camera.position, parallaxCamera.position);

        // Half the camera's travel, backwards; the group left more than 15 behind moved after the last.
        Assert.Equal(-0.5f * (camera.position.x - start.x), parallax.transform.localPosition.x, 3);
        // Groups end up 10 apart: group 0, the one left behind, now sits 10 past group 2, while
        // group 1 stays 10 before it.
        Assert.Equal(groups[2].position.x + 10f, groups[0].position.x, 3);
        Assert.Equal(groups[2].position.x - 10f, groups[1].position.x, 3);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void ShakeOffsetsTheCameraThenSettlesAndALongFallZoomsOut()
    {
        LevelHarness.Play(eGameDatabaseLevels.level_prehistory01, eGameDatabaseCharacters.character_kiddanger);
        PlayerController player = LevelHarness.Player;
        Camera camera = player.FollowCamera.MainCamera;
        Transform parallaxCamera = player.ParallaxCamera.MainCamera.transform;
        EngineHost.RunSeconds(0.5f);

        // The animation event; the parallax camera follows the same target unshaken.
        player.SendMessage("ShakeCamera");
        EngineHost.RunFrames(5);
        // The shake moves only the main camera, so after 5 frames the gap between the two cameras
        // is the 0.2 shake offset.
        Assert.Equal(0.2f, (camera.transform.position - parallaxCamera.position).magnitude, 3);
        EngineHost.RunSeconds(0.3f);
        Assert.Equal(camera.transform.position, parallaxCamera.position);

        // Falling with no ground below: after 0.5 s the zoom follows its curve to 1.25 (size 4).
        player.Pawn.transform.position += Vector3.up * 40f;
        // 0.45 s is still inside the 0.5 s delay, so the size has not changed from 5.
        EngineHost.RunSeconds(0.45f);
        Assert.Equal(5f, camera.orthographicSize);
        // A zoom of 1.25 on size 5 gives 5 / 1.25 = 4.
        Assert.True(EngineHost.RunUntil(() => camera.orthographicSize == 4f, 90));
        Assert.True(camera.transform.position.y > player.Pawn.transform.position.y);
        // After landing, the size goes back toward 5, and the pawn must be grounded by then.
        Assert.True(EngineHost.RunUntil(() => camera.orthographicSize > 4.99f, 300));
        Assert.True(player.Pawn.IsGrounded);
        Harness.AssertNoFaults();
    }

    [Fact]
    public void AGroupSizedByItsSpritesSpansThemAll()
    {
        // Reset without loading a level, so the group and its sprites are the only objects this
        // test builds.
        Harness.Reset();
        GameObject group = new GameObject("Group");
        // Kept inactive so the private fields and the sprite list are set before the component
        // activates; OriginalSize is read only after SetActive(true).
        group.SetActive(false);
        ParallaxGroup parallaxGroup = group.AddComponent<ParallaxGroup>();
        Harness.Set(parallaxGroup, "boxCollider", group.GetComponent<BoxCollider2D>());
        Harness.Set(parallaxGroup, "useRendererBounds", true);
        for (int i = 0; i < 2; i++)
        {
            SpriteRenderer sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
            // Sprites centred at x 102 and 106, each 4 wide, cover x 100 to 108: an 8 by 2 area.
            sprite.transform.position = new Vector3(102 + 4 * i, 1, 0);
            Harness.Set(sprite, "m_Size", new Vector2(4, 2));
            parallaxGroup.Sprites.Add(sprite);
        }

        group.SetActive(true);
        Assert.Equal(new Vector2(8, 2), parallaxGroup.OriginalSize);
        Assert.Equal(8f, parallaxGroup.GetBounds().size.x);
    }
}
