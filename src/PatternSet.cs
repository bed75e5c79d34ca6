/*
 * Scores a Reversi position as a sum of learned weights for board patterns and adjusts those
 * weights from recorded positions. Each pattern is a list of cells. indexOfWeight turns the
 * contents of those cells into an index within that pattern's block of the weight array. Evaluate
 * and Gradient visit every pattern on the grid and on its three rotations. Learn moves the weights
 * along Gradient's result, and Read applies Learn to positions read from a text file, starting
 * from a fresh weight array.
 */
using Models;
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

/// <summary>
/// パターンマッチングによる評価関数の重みパターン
/// </summary>
public class PatternSet
{
    /// <summary>
    /// Start offset of each pattern's block in the weight array. Each gap is 3 raised to the cell
    /// count of the preceding pattern: 81 = 3^4 for the four Diag4 cells, and 59049 = 3^10 for the
    /// ten Edge2x cells. TotalSize is the length of the whole array.
    /// </summary>
    public static int Diag4 = 0;
    public static int Diag5 = Diag4 + 81;
    public static int Diag6 = Diag5 + 243;
    public static int Diag7 = Diag6 + 729;
    public static int Diag8 = Diag7 + 2187;
    public static int Horizontal2 = Diag8 + 6561;
    public static int Horizontal3 = Horizontal2 + 6561;
    public static int Horizontal4 = Horizontal3 + 6561;
    public static int Edge2x = Horizontal4 + 6561;
    public static int Corner2x5 = Edge2x + 59049;
    public static int Corner3x3 = Corner2x5 + 59049;
    public static int TotalSize = Corner3x3 + 19683;


    static List<LatticePoint> DiagPoints(int size)
    {
        // Cells of the anti-diagonal of the given length next to the top-left corner; size 4 gives
        // (3,0), (2,1), (1,2), (0,3).
        List<LatticePoint> points = new List<LatticePoint>();
        for (var i = 0; i < size; i++)
        {
            points.Add(new LatticePoint(size - 1 - i, i));
        }
        return points;
    }
    public static List<LatticePoint> Diag4Points()
    {
        return DiagPoints(4);
    }
    public static List<LatticePoint> Diag5Points()
    {
        return DiagPoints(5);
    }
    public static List<LatticePoint> Diag6Points()
    {
        return DiagPoints(6);
    }
    public static List<LatticePoint> Diag7Points()
    {
        return DiagPoints(7);
    }
    public static List<LatticePoint> Diag8Points()
    {
        return DiagPoints(8);
    }


    static List<LatticePoint> HorizontalPoints(int r)
    {
        // All cells of row r, from left to right.
        List<LatticePoint> points = new List<LatticePoint>();
        for (var c = 0; c < Board.size; c++) points.Add(new LatticePoint(r, c));
        return points;
    }
    public static List<LatticePoint> Horizontal2Points()
    {
        return HorizontalPoints(2);
    }
    public static List<LatticePoint> Horizontal3Points()
    {
        return HorizontalPoints(3);
    }
    public static List<LatticePoint> Horizontal4Points()
    {
        return HorizontalPoints(4);
    }
    public static List<LatticePoint> Edge2xPoints()
    {
        // Ten cells: (1,1), then the whole top row, then (1,6). This order fixes each cell's place
        // value in the index.
        List<LatticePoint> points = new List<LatticePoint>();

        points.Add(new LatticePoint(1, 1));
        for (var c = 0; c < Board.size; c++) points.Add(new LatticePoint(0, c));
        points.Add(new LatticePoint(1, 6));
        return points;
    }

    public static List<LatticePoint> Corner2x5Points()
    {
        // Cells of the top-left block in row-major order, with its size taken from
        // Consts.Patterns.
        List<LatticePoint> points = new List<LatticePoint>();

        for (var r = 0; r < Consts.Patterns.corner2x5R; r++)
        {
            for (var c = 0; c < Consts.Patterns.corner2x5C; c++)
            {
                points.Add(new LatticePoint(r, c));
            }
        }
        return points;
    }
    public static List<LatticePoint> Corner3x3Points()
    {
        List<LatticePoint> points = new List<LatticePoint>();

        for (var r = 0; r < Consts.Patterns.corner3x3; r++)
        {
            for (var c = 0; c < Consts.Patterns.corner3x3; c++)
            {
                points.Add(new LatticePoint(r, c));
            }
        }
        return points;
    }

    public static TileType[,] Rotate(TileType[,] grid)
    {
        // Returns a new grid turned a quarter turn clockwise and leaves the input unchanged;
        // grid[0,0] ends up at result[0,size-1].
        var size = grid.GetLength(0);
        TileType[,] result = new TileType[size, size];
        for (var r = 0; r < size; r++)
        {
            for (var c = 0; c < size; c++)
            {
                result[r, c] = grid[size - 1 - c, r];
            }
        }
        return result;
    }

    public static int indexOfWeight(TileType[,] grid, List<LatticePoint> points)
    {
        // Reads the pattern's cells as digits of one number. Each cell's TileType value is
        // multiplied by a place value that starts at 1 and grows by a factor of
        // Consts.Weight.TriState per cell, so the first point is the lowest digit.
        var index = 0;
        int d = 1;
        foreach (LatticePoint point in points)
        {
            index += d * (int)grid[point.r, point.c];
            d *= Consts.Weight.TriState;
        }
        return index;
    }

    public static int Sign(float x)
    {
        if (x > 0)
        {
            return 1;
        }
        if (x == 0)
        {
            return 0;
        }
        return -1;
    }

    public static float Norm(float[] x)
    {
        // Sum of absolute values (L1 norm) of x.
        float result = 0;
        for (var i = 0; i < x.Length; i++) result += Mathf.Abs(x[i]);
        return result;
    }

    public static void Learn()
    {

    }

    /// <summary>
    /// 盤面gridで最善手yとなる評価関数の重みを学習させる。
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="y"></param>
    /// <param name="w"></param>
    /// <returns></returns>
    public static float[] Learn(TileType[,] grid, int y, float[] w)
    {
        // Moves w along the gradient with a step that starts at 1 and halves after each rejected
        // try, up to 10 tries. A candidate is accepted as soon as the sign of its evaluation is
        // not greater than the sign before the step. If every try fails, w is returned unchanged.
        var ALPHA = 1.0f;
        var beforeSign = Sign(Evaluate(grid, w));
        var wp = Gradient(grid, y, w);
        for (var i = 0; i < 10; i++)
        {
            var newW = new float[w.Length];
            for (var j = 0; j < w.Length; j++)
            {
                newW[j] = w[j] + ALPHA * wp[j];
            }
            var sign = Sign(Evaluate(grid, newW));
            if (sign <= beforeSign)
            {
                return newW;
            }
            ALPHA /= 2;
        }
        return w;
    }
    /// <summary>
    /// 勾配の計算
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="y"></param>
    /// <param name="w"></param>
    /// <returns></returns>
    public static float[] Gradient(TileType[,] grid, int y, float[] w)
    {
        var score = Evaluate(grid, w);
        // The residual s is the evaluation minus the target y. Each weight used by the evaluation
        // receives s once per use, counted across all four rotations. When s is 0, the new array
        // is returned with every entry 0.
        var s = score - y;
        var wp = new float[w.Length];
        if (s == 0)
        {
            return wp;
        }

        // Uses the same pattern order and rotations as Evaluate, so each added s lands on a weight
        // that Evaluate summed.
        for (var i = 0; i < 4; i++)
        {
            wp[Diag4 + indexOfWeight(grid, Diag4Points())] += s;
            wp[Diag5 + indexOfWeight(grid, Diag5Points())] += s;
            wp[Diag6 + indexOfWeight(grid, Diag6Points())] += s;
            wp[Diag7 + indexOfWeight(grid, Diag7Points())] += s;
            wp[Diag8 + indexOfWeight(grid, Diag8Points())] += s;
            wp[Horizontal2 + indexOfWeight(grid, Horizontal2Points())] += s;
            wp[Horizontal3 + indexOfWeight(grid, Horizontal3Points())] += s;
            wp[Horizontal4 + indexOfWeight(grid, Horizontal4Points())] += s;
            wp[Edge2x + indexOfWeight(grid, Edge2xPoints())] += s;
            wp[Corner2x5 + indexOfWeight(grid, Corner2x5Points())] += s;
            wp[Corner3x3 + indexOfWeight(grid, Corner3x3Points())] += s;
            grid = Rotate(grid);
        }

        return wp;
    }
    /// <summary>
    /// 盤面gridに対して、重みwを使用して局面の評価値を計算する。
    /// </summary>
    /// <param name="grid"></param>
    /// <param name="w"></param>
    /// <returns></returns>
    public static float Evaluate(TileType[,] grid, float[] w)
    {
        // Adds one weight per pattern for the grid and for each of its three rotations, so every
        // pattern is sampled at all four corners or sides. After the fourth rotation the local
        // grid is back in its starting orientation.
        var y = 0.0f;
        for (var i = 0; i < 4; i++)
        {
            y += w[Diag4 + indexOfWeight(grid, Diag4Points())];
            y += w[Diag5 + indexOfWeight(grid, Diag5Points())];
            y += w[Diag6 + indexOfWeight(grid, Diag6Points())];
            y += w[Diag7 + indexOfWeight(grid, Diag7Points())];
            y += w[Diag8 + indexOfWeight(grid, Diag8Points())];
            y += w[Horizontal2 + indexOfWeight(grid, Horizontal2Points())];
            y += w[Horizontal3 + indexOfWeight(grid, Horizontal3Points())];
            y += w[Horizontal4 + indexOfWeight(grid, Horizontal4Points())];
            y += w[Edge2x + indexOfWeight(grid, Edge2xPoints())];
            y += w[Corner2x5 + indexOfWeight(grid, Corner2x5Points())];
            y += w[Corner3x3 + indexOfWeight(grid, Corner3x3Points())];
            grid = Rotate(grid);
        }
        return y;
    }

    public static float[] Read()
    {
        // Each line holds a position string and a target value separated by a comma. Character i
        // of the position fills row i / Board.size and column i % Board.size: '0' is empty, '1' is
        // black, and any other character is white.
        var db = new System.IO.FileInfo(Application.persistentDataPath + "/storage/kifu.txt");
        using System.IO.StreamReader stream = new System.IO.StreamReader(db.OpenRead());
        int count = 0;
        float[] w = new float[TotalSize];
        while (stream.Peek() != -1)
        {
            var raw = stream.ReadLine().Split(',');
            TileType[,] grid = new TileType[Board.size, Board.size];
            for (int i = 0, rn = raw[0].Length; i < rn; i++)
            {
                var r = i / Board.size;
                var c = i % Board.size;
                if (raw[0][i] == '0') grid[r, c] = TileType.Empty;
                else if (raw[0][i] == '1') grid[r, c] = TileType.Black;
                else grid[r, c] = TileType.White;
            }
            var y = int.Parse(raw[1]);
            w = Learn(grid, y, w);
            Debug.Log(w.ToString());
            count++;
            // count is checked after it is incremented, so at most 11 lines are learned.
            if (count > 10)
            {
                break;
            }
        }

        stream.Close();
        return w;
    }
}
