/*
 * Covers the Title and Practice scenes, the two generators that append lines to files under
 * persistentDataPath, and components checked outside any scene: Timer, Resizer, Grid and the
 * PatternSet reader. The scene tests press and click through Program and wait with RunUntil. The
 * generator tests count a file's lines before loading the scene, so lines left by earlier runs do
 * no harm, and then judge the first new line with a Black Player. Where a method reports by
 * printing, Console.Out is captured and restored in finally.
 */
using System;
using System.IO;
using System.Linq;
using Controllers;
using MathLib;
using Models;
using Models.Masters;
using UnityEngine;
using Xunit;
using static SceneHelper;

/// <summary>
/// The title, practice, the two generators, and the pieces no scene uses.
/// </summary>
public class JobTests
{
    /// <summary>
    /// A missing file counts as zero lines, so even the first run of a generator can be measured
    /// against a before count.
    /// </summary>
    static int LineCount(string path)
    {
        return File.Exists(path) ? File.ReadAllLines(path).Length : 0;
    }

    [Fact]
    public void TitleStoresDefaultsAndLeadsToBattleAndPractice()
    {
        Fresh("Title");
        // A fresh Title stores Level2 and Black as the defaults.
        Assert.Equal("Level2", PlayerPrefs.GetString(PlayerPrefKeys.ConditionCpuLevel));
        Assert.Equal("Black", PlayerPrefs.GetString(PlayerPrefKeys.ConditionPlayerTeban));

        Assert.True(Program.Press("PlayButton"));
        // One frame after Play the title is still present; the battle scene follows within a
        // second.
        Program.Frame();
        Assert.NotNull(Find<TitleController>());
        Assert.True(RunUntil(() => Find<BattleController>() != null, 1));

        // A level stored before loading Title is kept, so the defaults do not overwrite it.
        PlayerPrefs.SetString(PlayerPrefKeys.ConditionCpuLevel, "Level3");
        Load("Title");
        Assert.Equal("Level3", PlayerPrefs.GetString(PlayerPrefKeys.ConditionCpuLevel));
        Assert.True(Program.Press("PracticeButton"));
        Assert.True(RunUntil(() => Find<PracticeController>() != null, 1));
    }

    [Fact]
    public void PracticePlaysProblemOneToTheResultAndRestarts()
    {
        Fresh("Practice");
        // hashBoard is a 64-character record of '0' for empty, '1' for Black and '2' for White,
        // the format FromRecord reads.
        var problem = ProblemMaster.Get(1).hashBoard;
        // Rows marks legal squares with '*', and those squares are empty, so the marks are turned
        // back into '.' before the comparison.
        var board = string.Concat(Rows()).Replace('*', '.');
        Assert.Equal(problem.Replace('0', '.').Replace('1', 'B').Replace('2', 'W'), board);

        Assert.True(Program.Press("StartButton"));
        // In practice the person plays first at the fresh 1200, against Level2 at 1000.
        Assert.Equal("You(1200)", Label("sentePlayerLabel"));
        Assert.Equal("Level2(1000)", Label("gotePlayerLabel"));
        // Each frame clicks the first square marked '*', in reading order, until the game-over
        // panel appears or 30 s pass.
        Assert.True(RunUntil(() =>
        {
            var legal = string.Concat(Rows()).IndexOf('*');
            if (legal >= 0)
            {
                Program.Click(legal / 8, legal % 8);
            }
            return IsOpen("GameOverPanel");
        }, 30));

        var practice = Find<PracticeController>();
        Assert.True(Program.Press("RestartButton"));
        // The restart replaces the PracticeController within two seconds, and the new game starts
        // without the game-over panel.
        Assert.True(RunUntil(() => Find<PracticeController>() != practice, 2));
        Assert.False(IsOpen("GameOverPanel"));
    }

    [Fact]
    public void GenerateProblemsAppendsPositionsWithOneWinningMove()
    {
        var path = Application.persistentDataPath + "/storage/problem.txt";
        var before = LineCount(path);
        Fresh("GenerateProblems");
        Assert.True(RunUntil(() => LineCount(path) > before, 60));
        // Index before is the first line appended by this run.
        var record = File.ReadAllLines(path)[before];
        Assert.Matches("^[012]{64}$", record);
        // HasUniqueAnswer holds when exactly one Black move wins, as RuleTests checks.
        Assert.True(new Player(false, TileType.Black, ThinkType.NegaMaxThink).HasUniqueAnswer(FromRecord(record)));
    }

    [Fact]
    public void LearningAppendsRecordsWithTheirResult()
    {
        var path = Application.persistentDataPath + "/storage/kifu.txt";
        var before = LineCount(path);
        Fresh("Learning");
        Assert.True(RunUntil(() => LineCount(path) > before, 30));
        // Each kifu line is a 64-character record and a result, separated by a comma.
        var line = File.ReadAllLines(path)[before].Split(',');
        Assert.Matches("^[012]{64}$", line[0]);
        // Exactly eight squares are left empty in the record.
        Assert.Equal(8, line[0].Count(cell => cell == '0'));
        // The stored result is the one GetResult computes for Black on that record.
        Assert.Equal(new Player(false, TileType.Black, ThinkType.NegaMaxThink).GetResult(FromRecord(line[0])).ToString(), line[1]);
    }

    [Fact]
    public void PatternSetReadLearnsFromTheFirstElevenKifuLines()
    {
        Directory.CreateDirectory(Application.persistentDataPath + "/storage");
        // A position whose eight empty squares all lie in the first row. It is stored as twelve
        // identical lines, each with result 1.
        var grid = ToGrid(
            "........", "BBBBWWWW", "BBBBWWWW", "BBBBWWWW", "BBBBWWWW", "BBBBWWWW", "WWWWBBBB", "WWWWBBBB");
        var record = LearningController.ToRecord(grid);
        File.WriteAllLines(Application.persistentDataPath + "/storage/kifu.txt", Enumerable.Repeat(record + ",1", 12));
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        float[] learned;
        try
        {
            // Read prints each weight array it learns, and Console shows an array as its type
            // name, "System.Single[]".
            learned = PatternSet.Read();
        }
        finally
        {
            Console.SetOut(console);
        }
        // Eleven prints for twelve lines show that Read learns from only the first eleven.
        Assert.Equal(11, output.ToString().Split('\n').Count(l => l == "System.Single[]"));
        var expected = new float[PatternSet.TotalSize];
        // Learning the same grid eleven times, starting from zero weights, must give exactly what
        // Read returned.
        for (var i = 0; i < 11; i++) expected = PatternSet.Learn(grid, 1, expected);
        Assert.Equal(expected, learned);
    }

    [Fact]
    public void TimerCountsDownSendsOnceAndPauses()
    {
        // Clearing all objects means only the two timers and the target take part in the frames
        // that follow.
        Engine.Objects.Clear();
        Program.Frame();
        var down = new GameObject("Down");
        var downLabel = down.AddComponent<UILabel>();
        var timer = down.AddComponent<System.Timer>();
        var target = new GameObject("Target").AddComponent<Receiver>();
        // The down timer starts at 0.5 s and sends Ring to the target's object when it reaches
        // zero.
        timer.startTime = 0.5f;
        timer.target = target.gameObject;
        timer.functionName = "Ring";
        var up = new GameObject("Up");
        var upLabel = up.AddComponent<UILabel>();
        var upTimer = up.AddComponent<System.Timer>();
        upTimer.isDown = false;

        Program.Frame();
        // After one frame the down label reads between 00'0 and 00'5.
        Assert.Matches("^00'[0-5]$", downLabel.text);
        Program.Run(0.8f);
        // After 0.8 s the down timer rests at 00'0 and has sent Ring once, not once for every
        // frame past zero.
        Assert.Equal("00'0", downLabel.text);
        Assert.Equal(1, target.calls);
        Assert.Matches("^00'[7-9]$", upLabel.text);

        // Pause freezes the up label, and the down timer sends nothing more while time runs on.
        upTimer.Pause();
        var paused = upLabel.text;
        Program.Run(0.3f);
        Assert.Equal(paused, upLabel.text);
        Assert.Equal(1, target.calls);
    }

    [Fact]
    public void ResizerScalesToTheScreen()
    {
        Engine.Objects.Clear();
        var resized = new GameObject("Background");
        resized.AddComponent<global::Resizer.Resizer>();
        Program.Frame();
        // After one frame the Resizer has scaled its object to the screen's width and height, with
        // z at 0.
        Assert.Equal(new Vector3(Screen.width, Screen.height, 0), resized.transform.localScale);
    }

    [Fact]
    public void GridConvertsBetweenCellAndPosition()
    {
        // Coord2Grid takes x as the column and y as the row, so (3, 5, 0) gives row 5, column 3;
        // Grid2Coord maps that cell back to the same point.
        var cell = Grid.Coord2Grid(new Vector3(3, 5, 0));
        Assert.Equal(5, cell.row);
        Assert.Equal(3, cell.col);
        Assert.Equal(new Vector3(3, 5, 0), Grid.Grid2Coord(cell));
    }
}
