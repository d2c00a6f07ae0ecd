// Stand-in for the Super Tilemap Editor plug-in (CreativeSpore.SuperTilemapEditor): grid helpers.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public static class BrushUtil
    {
        /// <summary>The row of the cell holding a tilemap-local position.</summary>
        public static int GetGridY(Vector2 locPosition, Vector2 cellSize)
        {
            // A small epsilon keeps a position on a cell border in the upper cell.
            return (int)System.Math.Floor((locPosition.y + 1e-5f) / cellSize.y);
        }
    }
}
