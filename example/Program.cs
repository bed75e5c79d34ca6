using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Models;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. Loads a scene, steps frames, passes typed clicks on and
/// prints what the screen shows whenever it changes.
/// </summary>
public static class Program
{
    static string Usage = "Commands: a button's name (PlayButton, StartButton, ...), 'R C' to click a tile (0 to 7), 'wait S', 'quit'";
    static string lastScreen;

    public static void Main(string[] args)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Load(args.Length > 0 ? args[0] : "Title");
        Frame();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (!Command(line.Trim()))
            {
                Console.WriteLine(Usage);
            }
            Frame();
        }
    }

    /// <summary>
    /// Carries out one typed command; false when it can't be used.
    /// </summary>
    public static bool Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float seconds;
        int row, col;
        if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
        {
            Run(seconds);
            return true;
        }
        if (words.Length == 2 && int.TryParse(words[0], out row) && int.TryParse(words[1], out col))
        {
            return Click(row, col);
        }
        return words.Length == 1 && Press(words[0]);
    }

    /// <summary>
    /// Presses the active button of that name.
    /// </summary>
    public static bool Press(string name)
    {
        var button = GameObject.Find(name);
        if (button == null || button.tag == Apps.Tag.Tile || button.GetComponent<ButtonMessage>() == null)
        {
            return false;
        }
        button.GetComponent<ButtonMessage>().Press();
        return true;
    }

    /// <summary>
    /// Clicks the tile at that row and column.
    /// </summary>
    public static bool Click(int row, int col)
    {
        var tile = GameObject.FindGameObjectsWithTag(Apps.Tag.Tile)
            .FirstOrDefault(t => t.transform.localPosition.x == col && -t.transform.localPosition.y == row);
        if (tile == null)
        {
            return false;
        }
        tile.GetComponent<ButtonMessage>().Press();
        return true;
    }

    /// <summary>
    /// Lets that many seconds of frames run.
    /// </summary>
    public static void Run(float seconds)
    {
        var end = Time.time + seconds;
        do
        {
            Frame();
        }
        while (Time.time < end);
    }

    public static void Frame()
    {
        Engine.Step();
        var screen = Show();
        if (screen != lastScreen)
        {
            Console.Write(screen);
            lastScreen = screen;
        }
        Thread.Sleep(10);
    }

    /// <summary>
    /// What the screen shows: the board (B, W, * a legal move, . empty), the active labels, the
    /// open panels and the selected condition buttons.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder();
        var active = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        var tiles = active.Where(o => o.tag == Apps.Tag.Tile)
            .OrderBy(o => -o.transform.localPosition.y).ThenBy(o => o.transform.localPosition.x).ToList();
        for (int i = 0; i < tiles.Count; i++)
        {
            var disc = tiles[i].transform.GetChild(0).GetComponent<UISprite>();
            text.Append(disc.spriteName == ReversiSpriteName.BlackDisc ? 'B' : disc.spriteName == ReversiSpriteName.WhiteDisc ? 'W' : disc.color.b == 0 ? '*' : '.');
            if (i % Board.size == Board.size - 1)
            {
                text.AppendLine();
            }
        }
        foreach (var label in active.Select(o => o.GetComponent<UILabel>()).Where(l => l != null))
        {
            text.AppendLine(label.gameObject.name + ": " + label.text);
        }
        var panels = active.Where(o => o.name.EndsWith("Panel")).Select(o => o.name);
        var levels = active.Where(o => o.tag == Apps.Tag.ConditionLevelButton && o.transform.GetChild(0).GetComponent<UISprite>().color.r == 1).Select(o => o.name);
        var tebans = active.Where(o => o.tag == Apps.Tag.ConditionTebanEdge && o.GetComponent<UISprite>().color.a == 1).Select(o => o.transform.parent.name);
        text.AppendLine("panels: " + string.Join(" ", panels));
        if (levels.Any() || tebans.Any())
        {
            text.AppendLine("selected: " + string.Join(" ", levels.Concat(tebans)));
        }
        return text.ToString();
    }
}
