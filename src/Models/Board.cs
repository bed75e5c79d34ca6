/*
 * Holds the reversi rules on raw TileType grids. Static helpers check bounds, emptiness and
 * colour, count discs, detect the end of a game and apply a move. Reverse is the core: it checks
 * all eight directions from the target square, and either only reports whether the move would flip
 * anything or also writes the flips and the new disc. The board size is a shared static that every
 * loop and bounds check reads.
 */
using UnityEngine;
using System.Numerics;

namespace Models {
    /// <summary>
    /// ボードを司る物
    /// </summary>
    public class Board {
        public TileType[,] grid = new TileType[size, size];

        public Board(TileType[,] grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// 盤の大きさ
        /// </summary>
        public static int size = 8;

        /// <summary>
        /// A pass is encoded as a point whose row is -1.
        /// </summary>
        public static bool IsPass(LatticePoint point)
        {
            return point.r == -1;
        }

        public static bool InBoard(int r, int c)
        {
            return 0 <= r && r < size && 0 <= c && c < size;
        }

        public static bool IsEmpty(ref TileType[,] grid, int r, int c)
        {
            return InBoard(r, c) && grid[r, c] == TileType.Empty;
        }

        public static TileType OpponentColor(TileType bw)
        {
            return bw == TileType.Black ? TileType.White : TileType.Black;
        }
        public static bool IsAnotherColor(ref TileType[,] grid, int r, int c, TileType color)
        {
            return InBoard(r, c) && !IsEmpty(ref grid, r, c) && grid[r, c] != color;
        }
        public static bool IsSameColor(ref TileType[,] grid, int r, int c, TileType color)
        {
            return InBoard(r, c) && !IsEmpty(ref grid, r, c) && grid[r, c] == color;
        }

        public static TileType[,] CopyBoard(TileType[,] grid)
        {
            TileType[,] copyGrid = new TileType[size, size];
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    copyGrid[i, j] = grid[i, j];
                }
            }
            return copyGrid;
        }

        public static int GetNumColor(TileType[,] grid, TileType color)
        {
            int num = 0;
            for (int r = 0; r < size; r++)
            {
                for (int c = 0; c < size; c++)
                {
                    if (grid[r, c] == color) num++;
                }
            }
            return num;
        }

        public static bool IsFinished(TileType[,] grid)
        {
            return GetNumColor(grid, TileType.Black) + GetNumColor(grid, TileType.White) == size * size;
        }

        public static bool IsOneColor(TileType[,] grid)
        {
            // The product is zero when either colour has no discs, so 10 black and 0 white counts
            // as one-coloured, and so does an empty board.
            return GetNumColor(grid, TileType.Black) * GetNumColor(grid, TileType.White) == 0;
        }

        public static bool Reverse(ref TileType[,] grid, int tr, int tc, TileType tileState, bool isDryRun = true)
        {
            // An occupied or off-board square is never a legal move.
            if (!IsEmpty(ref grid, tr, tc)) return false;

            // (dr, dc)方向について{(tr+dr,tc+dc),(tr+2*dr,tc+2*dc),...}とtileStateの状態を調べる
            int[] dr = { 1, 1, 0, -1, -1, -1, 0, 1 };
            // dr and dc pair up by index to give the eight neighbouring directions; for example,
            // index 6 is (0, 1), which moves right along the row.
            int[] dc = { 0, -1, -1, -1, 0, 1, 1, 1 };
            bool success = false;
            for (int i = 0; i < dr.Length; i++)
            {
                bool isExistTileState = false;
                int n;
                // Walks outward from the neighbour over the run of opponent discs; n stops on the
                // first square that is not an opponent disc.
                for (n = 1; IsAnotherColor(ref grid, tr + dr[i] * n, tc + dc[i] * n, tileState); n++) ;
                // A direction flips only if at least one opponent disc is followed by an own disc.
                // Placing black at (3,2) with white at (3,3) and black at (3,4) gives n = 2, so
                // one disc is flipped.
                if (n > 1 && IsSameColor(ref grid, tr + dr[i] * n, tc + dc[i] * n, tileState))
                {
                    isExistTileState = true;
                }
                
                if (isExistTileState)
                {
                    // ひっくり返す処理
                    if (!isDryRun)
                    {
                        for (int k = 1; k < n; k++)
                        {
                            int innerTr = tr + dr[i] * k;
                            int innerTc = tc + dc[i] * k;
                            grid[innerTr, innerTc] = tileState;
                        }
                    }
                    success = true;
                }
            }
            // 置いたマスに石を置く
            if (success && !isDryRun)
            {
                grid[tr, tc] = tileState;
            }
            return success;
        }
    }

}
