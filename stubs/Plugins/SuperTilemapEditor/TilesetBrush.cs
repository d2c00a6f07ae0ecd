// Stand-in for the Super Tilemap Editor plug-in (CreativeSpore.SuperTilemapEditor): the base of
// brushes that pick tiles by their neighbours (auto-tiling).
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// A brush asset: the tile data it paints and, for auto-tiling brushes, the sub-tiles of a cell.
    /// </summary>
    public class TilesetBrush : ScriptableObject
    {
        /// <summary>The tile data shown as the brush preview.</summary>
        public virtual uint PreviewTileData()
        {
            return Tile.EmptyTileData;
        }

        /// <summary>The tile data to store at a cell when it is refreshed.</summary>
        public virtual uint Refresh(Tilemap tilemap, int gridX, int gridY, uint tileData)
        {
            return tileData;
        }

        /// <summary>The four sub-tiles of a cell, or null to draw the tile whole.</summary>
        public virtual uint[] GetSubtiles(Tilemap tilemap, int gridX, int gridY, uint tileData)
        {
            return null;
        }

        /// <summary>Whether the cell at (gridX, gridY) holds a tile of that tileset; false for an empty cell.</summary>
        public virtual bool AutotileWith(Tilemap tilemap, int tilesetIndex, int gridX, int gridY)
        {
            uint tileData = tilemap.GetTileData(gridX, gridY);
            return tileData != Tile.EmptyTileData && (int)((tileData & Tile.TilesetMask) >> Tile.TilesetOfs) == tilesetIndex;
        }
    }
}
