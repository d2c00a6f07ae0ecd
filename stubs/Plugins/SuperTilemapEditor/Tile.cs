// Stand-in for the Super Tilemap Editor plug-in (CreativeSpore.SuperTilemapEditor): the layout of
// the 32-bit tile data of a cell.
namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// Tile data bits: tile id in bits 0-15, tileset index in bits 16-23, flags above.
    /// </summary>
    public class Tile
    {
        /// <summary>The data of an empty cell.</summary>
        public const uint EmptyTileData = 0xFFFFFFFF;

        public const uint IdMask = 0x0000FFFF;

        public const uint TilesetMask = 0x00FF0000;

        /// <summary>Bit offset of the tileset index.</summary>
        public const int TilesetOfs = 16;
    }
}
