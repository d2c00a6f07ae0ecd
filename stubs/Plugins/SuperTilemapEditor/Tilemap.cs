// Stand-in for the Super Tilemap Editor plug-in (CreativeSpore.SuperTilemapEditor): the tilemap
// component, as a holder of its cell size, grid extent and the tile data of its cells. No tiles are
// built or drawn.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    /// <summary>
    /// A grid of cells of <see cref="CellSize"/>; its tiles cover the cells from
    /// (<c>m_minGridX</c>, <c>m_minGridY</c>) to (<c>m_maxGridX</c>, <c>m_maxGridY</c>) inclusive.
    /// </summary>
    public class Tilemap : MonoBehaviour
    {
        [SerializeField]
        private Vector2 m_cellSize = new Vector2(1f, 1f);

        [SerializeField]
        private int m_minGridX;

        [SerializeField]
        private int m_minGridY;

        [SerializeField]
        private int m_maxGridX;

        [SerializeField]
        private int m_maxGridY;

        /// <summary>The tile data of the cells, row by row from (<c>m_minGridX</c>, <c>m_minGridY</c>).</summary>
        [SerializeField]
        private uint[] m_tileData = new uint[0];

        public Vector2 CellSize
        {
            get { return m_cellSize; }
            set { m_cellSize = value; }
        }

        /// <summary>The local-space box of the used cells (z size 0).</summary>
        public Bounds MapBounds
        {
            get
            {
                Vector3 min = new Vector3(m_minGridX * m_cellSize.x, m_minGridY * m_cellSize.y, 0f);
                Vector3 max = new Vector3((m_maxGridX + 1) * m_cellSize.x, (m_maxGridY + 1) * m_cellSize.y, 0f);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        /// <summary>The tile data of the cell at (gridX, gridY); Tile.EmptyTileData outside the grid.</summary>
        internal uint GetTileData(int gridX, int gridY)
        {
            int width = m_maxGridX - m_minGridX + 1;
            int x = gridX - m_minGridX, y = gridY - m_minGridY;
            int index = y * width + x;
            bool inGrid = x >= 0 && x < width && y >= 0 && gridY <= m_maxGridY && index < m_tileData.Length;
            return inGrid ? m_tileData[index] : Tile.EmptyTileData;
        }
    }
}
