/*
 * Converts between a square's row and column and a position, with y as the row and x as the
 * column.
 */
using UnityEngine;

namespace MathLib
{
    /// <summary>
    /// マスの位置を管理できる構造体
    /// </summary>
    public struct Grid
    {

        public int row;
        public int col;

        public Grid(int row, int col)
        {
            this.row = row;
            this.col = col;
        }

        public static Grid Coord2Grid(Vector3 pos)
        {
            // The int cast truncates toward zero, so y 2.9 gives row 2.
            return new Grid((int)pos.y, (int)pos.x);
        }

        public static Vector3 Grid2Coord(Grid pos)
        {
            return new Vector3(pos.col, pos.row, 0);
        }
    }
}
