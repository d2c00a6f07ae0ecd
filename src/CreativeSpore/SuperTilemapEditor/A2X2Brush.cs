/*
 * Auto-tile brush that draws each map cell as four quarter tiles from four ids, chosen by the
 * cell's eight neighbours. Refresh stamps the cell with the first id, and GetSubtiles gives each
 * corner either its own id or the id at the opposite index (0 with 3, 1 with 2).
 */
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// This is a helper class to programmatically build auto-tile rules. This rules have to applied to a <see cref="TilesetBrush"/>
    /// **Note:** This class is used on an auto-tile preset
    /// </summary>
    public class A2X2Brush : TilesetBrush
    {
        /// <summary>
        /// Four subtile ids, indexed 0 to 3. All start empty, and GetSubtiles yields nothing until
        /// every one of them is set.
        /// </summary>
        public uint[] TileIds = new uint[]{
            Tile.EmptyTileData,
            Tile.EmptyTileData,
            Tile.EmptyTileData,
            Tile.EmptyTileData
        };

        public override uint PreviewTileData()
        {
            return TileIds[0];
        }

        public override uint Refresh(Tilemap tilemap, int gridX, int gridY, uint tileData)
        {
            int uiTilesetIdx = (int)(tileData & Tile.TilesetMask) >> Tile.TilesetOfs;
            // Clears the tileset and id bits, writes the tileset index back in place and takes the
            // id from TileIds[0], so the other flag bits in tileData survive.
            return (tileData & ~((uint)Tile.TilesetMask | Tile.IdMask)) | ((uint)uiTilesetIdx << Tile.TilesetOfs) | (TileIds[0] & Tile.IdMask);
        }

        public override uint[] GetSubtiles(Tilemap tilemap, int gridX, int gridY, uint tileData)
        {
            if (System.Array.IndexOf(TileIds, Tile.EmptyTileData) >= 0  ) return null;

            int uiTilesetIdx = (int)(tileData & Tile.TilesetMask) >> Tile.TilesetOfs;
            bool btm = AutotileWith(tilemap, uiTilesetIdx, gridX, gridY + 1);
            bool right = AutotileWith(tilemap, uiTilesetIdx, gridX + 1, gridY);
            bool top = AutotileWith(tilemap, uiTilesetIdx, gridX, gridY - 1);
            bool left = AutotileWith(tilemap, uiTilesetIdx, gridX - 1, gridY);
            bool rightbtm = AutotileWith(tilemap, uiTilesetIdx, gridX + 1, gridY + 1);
            bool righttop = AutotileWith(tilemap, uiTilesetIdx, gridX + 1, gridY - 1);
            bool lefttop = AutotileWith(tilemap, uiTilesetIdx, gridX - 1, gridY - 1);
            bool leftbtm = AutotileWith(tilemap, uiTilesetIdx, gridX - 1, gridY + 1);

            uint[] arrSubTiles = new uint[4];
            // A corner switches to the opposite index only when both adjacent sides and the
            // diagonal auto-tile: a cell enclosed on all eight sides gets ids 3, 2, 1, 0, and an
            // isolated cell gets 0, 1, 2, 3.
            arrSubTiles[0] = (lefttop && top && left) ? TileIds[3] : TileIds[0]; // left-top
            arrSubTiles[1] = (righttop && top && right) ? TileIds[2] : TileIds[1]; // right-top
            arrSubTiles[2] = (leftbtm && btm && left) ? TileIds[1] : TileIds[2]; // left-bottom
            arrSubTiles[3] = (rightbtm && btm && right) ? TileIds[0] : TileIds[3]; // right-bottom
            return arrSubTiles;
        }
    }
}
