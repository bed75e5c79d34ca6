/*
 * Drives the Battle scene through SceneHelper. Each test stores the level and side in PlayerPrefs,
 * loads the scene, presses buttons and clicks squares through Program, then reads labels and the
 * printed board. StartBattle and Fresh both clear PlayerPrefs first, so ratings and choices stored
 * by one test do not reach the next. The computer's moves arrive only as frames are stepped, so
 * each check on them waits in RunUntil with a time limit instead of reading the board at once.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Controllers;
using Models;
using UnityEngine;
using Xunit;
using static SceneHelper;

/// <summary>
/// The Battle scene, driven as a person drives it from the start.
/// </summary>
public class BattleJobTests
{
    /// <summary>
    /// The opening as Rows prints it, with Black to move. W and B are discs, and '*' marks the four
    /// squares legal for Black; each of those moves flips exactly one disc.
    /// </summary>
    static readonly string[] Opening =
    {
        "........", "........", "...*....", "..*WB...", "...BW*..", "....*...", "........", "........"
    };

    /// <summary>
    /// The conditions are stored before Load because the condition panel reads them when the scene
    /// loads, as the next test shows. The start press must succeed, or the test fails here.
    /// </summary>
    static void StartBattle(string level, string side)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(PlayerPrefKeys.ConditionCpuLevel, level);
        PlayerPrefs.SetString(PlayerPrefKeys.ConditionPlayerTeban, side);
        Load("Battle");
        Assert.True(Program.Press("StartButton"));
    }

    [Fact]
    public void ConditionPanelShowsAndStoresLevelAndSide()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(PlayerPrefKeys.ConditionCpuLevel, "Level3");
        PlayerPrefs.SetString(PlayerPrefKeys.ConditionPlayerTeban, "White");
        Load("Battle");
        Assert.Contains("selected: Level3Button WhiteButton", Program.Show());

        // Pressing a level button and a side button moves the selection shown and writes both
        // choices to PlayerPrefs at once, with no start press.
        Assert.True(Program.Press("Level1Button"));
        Assert.True(Program.Press("BlackButton"));
        Assert.Contains("selected: Level1Button BlackButton", Program.Show());
        Assert.Equal("Level1", PlayerPrefs.GetString(PlayerPrefKeys.ConditionCpuLevel));
        Assert.Equal("Black", PlayerPrefs.GetString(PlayerPrefKeys.ConditionPlayerTeban));
    }

    [Fact]
    public void StartGivesThePersonTheChosenSideAndTheComputerTheOther()
    {
        StartBattle("Level2", "White");
        // With White chosen the person moves second, so the sente label carries the computer's
        // level and the gote label shows the person's fresh rating of 1200.
        Assert.Equal("Level2(1000)", Label("sentePlayerLabel"));
        Assert.Equal("You(1200)", Label("gotePlayerLabel"));
        Assert.False(IsOpen("ConditionPanel"));
        // The computer opens as Black. Any opening move adds one disc and flips one, which takes
        // Black from 2 to 4.
        Assert.True(RunUntil(() => Label("numBlackLabel") == "4", 5));
    }

    [Fact]
    public void PersonsLegalMoveFlipsDiscsAndOthersChangeNothing()
    {
        StartBattle("Level1", "Black");
        Assert.Equal(Opening, Rows());
        // The corner click is taken as a click, but it is illegal, so the board stays at the
        // opening.
        Assert.True(Program.Click(0, 0));
        Assert.Equal(Opening, Rows());

        // Black at row 2, column 3 flips the White disc below it, giving Black 2+1+1=4 and White
        // 2−1=1. The '*' marks now show White's legal squares.
        Program.Click(2, 3);
        Assert.Equal("..*B*...", Rows()[2]);
        Assert.Equal("...BB...", Rows()[3]);
        Assert.Equal("4", Label("numBlackLabel"));
        Assert.Equal("1", Label("numWhiteLabel"));

        // White's turn: a square legal for White is not the person's to play.
        var before = Rows();
        // The computer's reply is delayed, so the position captured in before is still the one
        // left by Black's move when this click lands.
        Program.Click(2, 2);
        Assert.Equal(before, Rows());
    }

    [Fact]
    public void ComputerRepliesWithALegalMoveAfterAtLeastSixTenths()
    {
        StartBattle("Level1", "Black");
        Program.Click(2, 3);
        // The position right after the person's move, captured before any frame lets the computer
        // reply.
        var afterPerson = Find<BattleController>().ToGrid();
        var clock = Stopwatch.StartNew();
        Assert.True(RunUntil(() => Label("numWhiteLabel") != "1", 5));
        // Stopwatch measures wall-clock time, so this checks the reply delay in real seconds; 0.59
        // leaves a hundredth of slack under 0.6.
        Assert.True(clock.Elapsed.TotalSeconds >= 0.59);

        var now = Find<BattleController>().ToGrid();
        // Each of the 64 squares is tried on its own copy of the grid. With false as the last
        // argument, Reverse applies the move, and a copy is kept only where the move was legal.
        var legalReplies = Enumerable.Range(0, 64).Select(i =>
        {
            var grid = Board.CopyBoard(afterPerson);
            return Board.Reverse(ref grid, i / 8, i % 8, TileType.White, false) ? grid : null;
        }).Where(g => g != null);
        // The grids are compared flattened with Cast, because two-dimensional arrays have no
        // element-wise equality.
        Assert.Contains(legalReplies, g => g.Cast<TileType>().SequenceEqual(now.Cast<TileType>()));
    }

    [Fact]
    public void PassButtonHandsTheTurnToTheComputerOnlyOnThePersonsTurn()
    {
        StartBattle("Level1", "Black");
        // The first pass, made on the person's turn, is accepted. The second comes on the
        // computer's turn and must change nothing.
        Assert.True(Program.Press("PassButton"));
        Program.Press("PassButton");
        // White at 4 and Black at 1 show that, after the pass, the computer made exactly one move
        // as White: one disc placed and one flipped.
        Assert.True(RunUntil(() => Label("numWhiteLabel") == "4", 5));
        Assert.Equal("1", Label("numBlackLabel"));
    }

    [Fact]
    public void UndoTakesBackTheComputersMoveAndThePersons()
    {
        StartBattle("Level1", "Black");
        Program.Click(2, 3);
        Assert.True(RunUntil(() => Label("numWhiteLabel") != "1", 5));
        // One undo after the reply takes back both moves, so the board and Black's count of 2
        // return to the opening.
        Assert.True(Program.Press("UndoButton"));
        Assert.Equal(Opening, Rows());
        Assert.Equal("2", Label("numBlackLabel"));
    }

    [Fact]
    public void TwoPassesEndTheGameWithNewRatingsAndTheResult()
    {
        StartBattle("Level1", "Black");
        // SetPosition writes disc sprites straight onto the scene's tiles, replacing the opening
        // so the game can end within two moves.
        SetPosition(Find<BattleController>().tileMatrix,
            ".WB.....", "........", "........", "........", "........", "........", "........", ".......W");
        // Black at the corner flips the White disc between it and the Black one. That leaves Black
        // with three discs and White with one, in the far corner.
        Program.Click(0, 0);

        // White has no move and passes; then Black has none and passes by itself.
        Assert.True(RunUntil(() => IsOpen("GameOverPanel"), 5));
        // The person's rating before the game is the fresh 1200. The values 1227, and 1472 stored
        // for Level1, are what the rating update gives for this win.
        Assert.Equal("1200", Label("beforeRatingLabel"));
        Assert.Equal("1227", Label("afterRatingLabel"));
        Assert.Equal("Win", Label("winLabel"));
        // Label returns null when no active object has that name, so the lose label is absent on a
        // win.
        Assert.Null(Label("loseLabel"));
        Assert.Equal(1472, PlayerScore.GetRating("Level1"));
    }

    [Fact]
    public void RestartReloadsBattleAfterHalfASecondKeepingLoom()
    {
        StartBattle("Level1", "Black");
        Program.Click(2, 3);
        Assert.True(RunUntil(() => Label("numWhiteLabel") != "1", 5));
        var loom = GameObject.Find("Loom");
        var battle = Find<BattleController>();

        Assert.True(Program.Press("RestartButton"));
        // After 0.3 s the same controller is still in place, so the restart waits before it
        // reloads the scene.
        Program.Run(0.3f);
        Assert.Same(battle, Find<BattleController>());
        Assert.True(RunUntil(() => Find<BattleController>() != battle, 1));
        // One more frame lets the new scene start before its objects are checked.
        Program.Frame();
        // The Loom object survives the reload as the same instance. The board and the condition
        // panel, by contrast, return to a new game's state.
        Assert.Same(loom, GameObject.Find("Loom"));
        Assert.Equal("2", Label("numBlackLabel"));
        Assert.True(IsOpen("ConditionPanel"));
    }

    [Fact]
    public void HelpOpensOnAFirstGameAndByHelpButton()
    {
        // With nothing stored, the explanation panel opens by itself.
        Fresh("Battle");
        Assert.True(IsOpen("ExplanationPanel"));
        Assert.True(Program.Press("CloseButton"));
        Assert.False(IsOpen("ExplanationPanel"));
        Assert.True(Program.Press("HelpButton"));
        Assert.True(IsOpen("ExplanationPanel"));

        // Once a rating is stored for the person's id, loading Battle again no longer opens the
        // panel.
        PlayerScore.SetRating(PlayerScore.Id, 1200);
        Load("Battle");
        Assert.False(IsOpen("ExplanationPanel"));
    }

    [Fact]
    public void ShareOpensTheAddressWithTheRatingInTheSystemLanguage()
    {
        Fresh("Battle");
        PlayerScore.SetRating(PlayerScore.Id, 1234);
        // The game-over panel is activated by hand so its share buttons can be found and pressed
        // without playing a game.
        Find<BattleController>().gameOverPanel.gameObject.SetActive(true);
        // Opening a URL writes an "OpenURL:" line to the console, so Console.Out is replaced by a
        // writer that captures it.
        var output = new StringWriter();
        var console = Console.Out;
        var culture = CultureInfo.CurrentUICulture;
        Console.SetOut(output);
        try
        {
            Assert.True(Program.Press("TwitterButton"));
            // The Line message depends on the UI culture, so the culture is switched to Japanese
            // between the two presses.
            CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
            Assert.True(Program.Press("LineButton"));
        }
        finally
        {
            // Both are restored in finally, so a failed assert cannot leave the console or the
            // culture changed for later tests.
            Console.SetOut(console);
            CultureInfo.CurrentUICulture = culture;
        }
        // URL escaping turns each space into '+', which is why the tweet text appears with pluses.
        Assert.Contains("OpenURL: http://twitter.com/intent/tweet?text=My+rating+is+1234.+", output.ToString());
        Assert.Contains("OpenURL: http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL("私の大人度は1234です。"), output.ToString());
    }
}
