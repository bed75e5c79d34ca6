using System;
using System.Linq;
using Models;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads scenes with the example's own builder and steps frames as the start does. Engine state
/// is static, so the tests run one at a time.
/// </summary>
static class SceneHelper
{
    /// <summary>
    /// Loads the scene with nothing stored in PlayerPrefs.
    /// </summary>
    public static void Fresh(string scene)
    {
        PlayerPrefs.DeleteAll();
        Load(scene);
    }

    public static void Load(string scene)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Load(scene);
        Program.Frame();
    }

    /// <summary>
    /// The first component of that type on an active object, or null.
    /// </summary>
    public static T Find<T>() where T : class
    {
        return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>
    /// Steps frames until done holds or the seconds run out.
    /// </summary>
    public static bool RunUntil(Func<bool> done, float seconds)
    {
        var end = Time.time + seconds;
        while (!done() && Time.time < end)
        {
            Program.Frame();
        }
        return done();
    }

    /// <summary>
    /// The board as the start prints it.
    /// </summary>
    public static string[] Rows()
    {
        return Program.Show().Split('\n').Take(Board.size).ToArray();
    }

    public static string Label(string name)
    {
        var label = GameObject.Find(name);
        return label == null ? null : label.GetComponent<UILabel>().text;
    }

    public static bool IsOpen(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// The grid of rows of B, W and '.' for an empty square.
    /// </summary>
    public static TileType[,] ToGrid(params string[] rows)
    {
        return FromRecord(string.Concat(rows).Replace('.', '0').Replace('B', '1').Replace('W', '2'));
    }

    /// <summary>
    /// The grid of a 64-character record of '0', '1' and '2', as the generators write it.
    /// </summary>
    public static TileType[,] FromRecord(string record)
    {
        var grid = new TileType[Board.size, Board.size];
        for (int i = 0; i < record.Length; i++)
        {
            grid[i / Board.size, i % Board.size] = (TileType)(record[i] - '0');
        }
        return grid;
    }

    /// <summary>
    /// Puts discs on the scene's tiles, B and W, the rest empty.
    /// </summary>
    public static void SetPosition(GameObject[,] tileMatrix, params string[] rows)
    {
        for (int r = 0; r < Board.size; r++)
        {
            for (int c = 0; c < Board.size; c++)
            {
                tileMatrix[r, c].transform.GetChild(0).GetComponent<UISprite>().spriteName =
                    rows[r][c] == 'B' ? ReversiSpriteName.BlackDisc : rows[r][c] == 'W' ? ReversiSpriteName.WhiteDisc : ReversiSpriteName.Empty;
            }
        }
    }
}
