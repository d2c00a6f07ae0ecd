/*
 * Runs editor helper code directly, outside the editor: enum source generation, the 2x2 tile
 * brush, EnumList, the integer hide conditions and the condition attributes on database entry
 * fields. The brush test builds a Tilemap by writing its private grid fields through Harness.Set.
 * Shown reads ConditionalHideAttribute marks by reflection to list the fields each condition value
 * reveals.
 */
using System;
using System.Linq;
using System.Reflection;
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using Xunit;

/// <summary>J27: the editor helpers that run as code.</summary>
public class EditorHelperTests
{
    private enum eProbe { First, Second, Last }

    [Fact]
    public void GenerateEnumWritesTheDeclaration()
    {
        Assert.Equal("public enum eColors { Red, Green }", EnumGenerator.GenerateEnum("eColors", new[] { "Red", "Green" }));
    }

    [Fact]
    public void TheTwoByTwoBrushTurnsInnerCornersWhereItsTilesetJoins()
    {
        // A 2x2 block of tileset 1 at x 0-1 and a lone tile at x 3 above a tile of tileset 2.
        const uint one = 1 << Tile.TilesetOfs, two = 2 << Tile.TilesetOfs, empty = Tile.EmptyTileData;
        Tilemap tilemap = new GameObject("Tilemap").AddComponent<Tilemap>();
        Harness.Set(tilemap, "m_maxGridX", 3);
        Harness.Set(tilemap, "m_maxGridY", 1);
        // With maximum grid indices 3 and 1, the eight entries form four columns by two rows,
        // listed row by row from y 0.
        Harness.Set(tilemap, "m_tileData", new[] { one, one, empty, two, one, one, empty, one });
        var brush = (A2X2Brush)ScriptableObject.CreateInstance(typeof(A2X2Brush));
        brush.TileIds = new uint[] { 10, 11, 12, 13 };

        // Each block tile gets TileIds with one subtile changed. The tile at (0,0) ends with 10
        // where the order has 13, and the tile at (1,1) starts with 13 where the order has 10. The
        // lone tile at x 3, whose neighbour below is of tileset 2, keeps the ids in order.
        Assert.Equal(new uint[] { 10, 11, 12, 10 }, brush.GetSubtiles(tilemap, 0, 0, one));
        Assert.Equal(new uint[] { 13, 11, 12, 13 }, brush.GetSubtiles(tilemap, 1, 1, one));
        Assert.Equal(new uint[] { 10, 11, 12, 13 }, brush.GetSubtiles(tilemap, 3, 1, one));
    }

    [Fact]
    public void EnumListHoldsAValueForItsLastMember()
    {
        // Length is the number of members, 3, and the last member's slot keeps its value, so the
        // backing store covers every enum value.
        var list = new EnumList<eProbe, int>();
        list[eProbe.Last] = 7;
        Assert.Equal(7, list[eProbe.Last]);
        Assert.Equal(3, list.Length);
    }

    [Theory]
    [InlineData(eConditionalHideDataType.EnumFlag, new[] { 5 }, 4, true)]
    [InlineData(eConditionalHideDataType.EnumFlag, new[] { 5 }, 2, false)]
    [InlineData(eConditionalHideDataType.Integer, new[] { 3, 4 }, 4, true)]
    [InlineData(eConditionalHideDataType.Integer, new[] { 3, 4 }, 7, false)]
    [InlineData(eConditionalHideDataType.Enum, new int[0], 0, false)]
    [InlineData((eConditionalHideDataType)7, new[] { 7 }, 7, false)]       // unknown type never matches
    public void ConditionChecksDecideByDataType(eConditionalHideDataType type, int[] desired, int source, bool met)
    {
        // With EnumFlag, 4 shares a bit with 5 (binary 101) and matches, while 2 shares none.
        // Integer matches when the source equals any desired value. An empty desired list does not
        // match.
        Assert.Equal(met, new IntConditionalHideAttribute("source", (int)type, desired, true).IsConditionMet(source));
    }

    /// <summary>The fields of <paramref name="type"/> that its conditions show for the value of <paramref name="source"/>.</summary>
    static string[] Shown(Type type, string source, int value)
    {
        // Only non-public instance fields are scanned. The names are sorted because reflection
        // returns fields in no set order, which lets the expected arrays be written
        // alphabetically.
        return type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(field => field.GetCustomAttributes<ConditionalHideAttribute>().Any(c => c.ConditionalSource == source && c.IsConditionMet(value)))
            .Select(field => field.Name).OrderBy(name => name).ToArray();
    }

    [Fact]
    public void DatabaseEntryConditionsShowTheFieldsOfTheirUnlockType()
    {
        Type unlock = typeof(UnlockConditionGameDatabaseEntry);
        // UnlockByDefault shows no field. databaseEntry is itself a condition source, so the
        // Levels, Characters and Worlds cases each reveal one matching condition field.
        Assert.Empty(Shown(unlock, "unlockType", (int)eUnlockType.UnlockByDefault));
        Assert.Equal(new[] { "price" }, Shown(unlock, "unlockType", (int)eUnlockType.UnlockByPurchase));
        Assert.Equal(new[] { "databaseEntry", "unlockFlag" }, Shown(unlock, "unlockType", (int)eUnlockType.UnlockByFlag));
        Assert.Equal(new[] { "emblemAmount", "levelEmblemCondition" }, Shown(unlock, "unlockType", (int)eUnlockType.UnlockByEmblem));
        Assert.Equal(new[] { "emblemAmount", "worldCondition" }, Shown(unlock, "unlockType", (int)eUnlockType.UnlockByWorldEmblem));
        Assert.Equal(new[] { "emblemAmount" }, Shown(unlock, "unlockType", (int)eUnlockType.WorldSpecificUnlockByEmblem));
        Assert.Equal(new[] { "levelCondition" }, Shown(unlock, "databaseEntry", (int)eGameDatabaseEntries.Levels));
        Assert.Equal(new[] { "characterCondition" }, Shown(unlock, "databaseEntry", (int)eGameDatabaseEntries.Characters));
        Assert.Equal(new[] { "worldCondition" }, Shown(unlock, "databaseEntry", (int)eGameDatabaseEntries.Worlds));
        Assert.Equal(new[] { "skinType" }, Shown(typeof(UpgradeGameDatabaseEntry), "skinSetting", (int)eSkinType.Skinned));
    }
}
