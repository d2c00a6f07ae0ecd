using System.Linq;
using Spine;
using Spine.Unity;
using UnityEngine;
using Xunit;

/// <summary>J24 skins: bought upgrades and the dart glove dress the pawn through Skinner; SkinTester's keys.</summary>
public class SkinTests
{
    static readonly string[] SlotNames = { "feet", "body", "hands", "belt" };

    /// <summary>
    /// The skeleton's artwork, which the stand-in does not load: four slots showing their setup attachments, the
    /// default skin, and one piece per skin of the Skinner's list.
    /// </summary>
    static Skeleton Artwork(GameObject character)
    {
        Skeleton skeleton = character.GetComponentInChildren<SkeletonAnimation>().Skeleton;
        for (int i = 0; i < SlotNames.Length; i++)
        {
            skeleton.Slots.Add(new Slot(new SlotData(SlotNames[i], SlotNames[i])) { Attachment = new Attachment(SlotNames[i]) });
            skeleton.Data.FindSkin("default").Attachments[new Skin.AttachmentKeyTuple(i, SlotNames[i])] = skeleton.Slots.Items[i].Attachment;
        }
        string[] pieces = { "kiddanger_jetboots", "kiddanger_powerarmor", "kiddanger_tranquilizergloves", "kiddanger_securitypockets" };
        for (int i = 0; i < pieces.Length; i++)
        {
            skeleton.Data.FindSkin(pieces[i]).Attachments[new Skin.AttachmentKeyTuple(i, SlotNames[i])] = new Attachment(pieces[i]);
        }
        return skeleton;
    }

    static string[] Worn(Skeleton skeleton)
    {
        return skeleton.Slots.Select(slot => slot.Attachment == null ? null : slot.Attachment.Name).ToArray();
    }

    [Fact]
    public void PossessedPawnWearsTheBoughtUpgradesAndTheDartGlove()
    {
        Skeleton skeleton = null;
        PlayerController player = G4.Play(pawn => skeleton = Artwork(pawn),
            eGameDatabaseUpgrades.upgrade_jetboots, eGameDatabaseUpgrades.upgrade_securitypockets, eGameDatabaseUpgrades.upgrade_extendopunch);
        Assert.Equal(new[] { "kiddanger_jetboots", "body", "hands", "kiddanger_securitypockets" }, Worn(skeleton));
        // Extendo punch has no skin; it widens the punch box by half, its back edge kept (J10).
        Assert.Equal(1.8f, player.Pawn.AttackSize.x, 4);
        Assert.Equal(1.1f, player.Pawn.AttackOffset.x, 4);

        // The dart glove as its pickup hands it over: one burst of one dart.
        EngineHost.RunSeconds(0.5f);
        DartGlove glove = FactoryDatabase.Instance.RequestObjectFromFactory(eFactoryObjects.DartGloves, true).GetComponent<DartGlove>();
        glove.transform.parent = player.Pawn.transform;
        glove.DartCount = 1;
        glove.BurstData = new BurstConfig { burstSize = 1, burstRange = 0 };
        glove.Initialize(player);
        Assert.Equal(new[] { "kiddanger_jetboots", "body", "kiddanger_tranquilizergloves", "kiddanger_securitypockets" }, Worn(skeleton));

        // Its only dart is thrown with the first punch, which ends it.
        G4.Swipe(player, new Vector2(200, 0));
        EngineHost.RunSeconds(0.2f);
        Assert.Equal(new[] { "kiddanger_jetboots", "body", "hands", "kiddanger_securitypockets" }, Worn(skeleton));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void SkinTesterKeysAddAndRemoveSkinsOverTheDefault()
    {
        Harness.Reset();
        Skeleton skeleton = Artwork(Harness.Instantiate<SkinTester>("G4/SkinTester").gameObject);
        // The armor also covers the feet, over the jet boots once it comes later.
        skeleton.Data.FindSkin("kiddanger_powerarmor").Attachments[new Skin.AttachmentKeyTuple(0, "feet")] = new Attachment("armor_feet");

        Press(KeyCode.J);
        Assert.Equal(new[] { "kiddanger_jetboots", "body", "hands", "kiddanger_securitypockets" }, Worn(skeleton));
        Press(KeyCode.L);
        Assert.Equal(new[] { "armor_feet", "kiddanger_powerarmor", "hands", "kiddanger_securitypockets" }, Worn(skeleton));
        Press(KeyCode.K);
        Assert.Equal(new[] { "armor_feet", "kiddanger_powerarmor", "hands", "belt" }, Worn(skeleton));
        Press(KeyCode.Semicolon);
        Assert.Equal(SlotNames, Worn(skeleton));
        Harness.AssertNoFaults();
    }

    [Fact]
    public void RemovingAnUnmappedSkinOrASkinFromASkeletonWithoutDefaultChangesNothingElse()
    {
        Harness.Reset();
        Skinner skinner = Harness.Instantiate<SkinTester>("G4/SkinTester").GetComponent<Skinner>();
        Skeleton skeleton = Artwork(skinner.gameObject);
        // The tester's list maps no tranquilizer gloves.
        skinner.RemoveSkin(eSkinnerSkinType.TranquilizerGloves);
        Press(KeyCode.J);
        Assert.Equal(new[] { "kiddanger_jetboots", "body", "hands", "kiddanger_securitypockets" }, Worn(skeleton));

        // A skeleton with no skin when the Skinner wakes: removed pieces are dropped, not put back.
        GameObject bare = new GameObject("Bare");
        bare.SetActive(false);
        SkeletonAnimation rig = bare.AddComponent<SkeletonAnimation>();
        rig.Skeleton.SetSkin((Skin)null);
        Skinner bareSkinner = bare.AddComponent<Skinner>();
        Harness.Set(bareSkinner, "skins", Harness.Get<SkinEnumPair[]>(skinner, "skins"));
        Harness.Set(bareSkinner, "skeletonAnimation", rig);
        bare.SetActive(true);
        rig.Skeleton.Data.FindSkin("kiddanger_jetboots").Attachments[new Skin.AttachmentKeyTuple(0, "feet")] = new Attachment("kiddanger_jetboots");
        bareSkinner.AddSkin(eSkinnerSkinType.JetBoots);
        bareSkinner.RemoveSkin(eSkinnerSkinType.JetBoots);
        Assert.Empty(Harness.Get<Skin>(bareSkinner, "customSkin").Attachments);
        Harness.AssertNoFaults();
    }

    static void Press(KeyCode key)
    {
        EngineHost.PressKey(key);
        EngineHost.RunFrame();
        EngineHost.ReleaseKey(key);
    }
}
