/*
 * Checks the rule code directly, without scenes: Board's flipping, counting and end checks; the
 * move each computer level chooses; GetResult and HasUniqueAnswer on nearly full boards; the Elo
 * update and PlayerScore storage; and PatternSet's indexing, rotation, evaluation, learning and
 * reading. Boards are written as rows of B, W and '.' and converted with ToGrid. Grids are
 * compared flattened with Cast. Only the rating tests touch PlayerPrefs, and only the reading test
 * touches files.
 */
using System.IO;
using System.Linq;
using System.Numerics;
using Models;
using Models.Masters;
using Statistics;
using UnityEngine;
using Xunit;
using static SceneHelper;

/// <summary>
/// The rules the jobs rest on: the board, the computer's search, ratings and pattern weights.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Full rows of White discs, Black discs and empty squares, used to build boards.
    /// </summary>
    const string W8 = "WWWWWWWW", B8 = "BBBBBBBB", E8 = "........";

    /// <summary>
    /// A Black Player used for scoring and rating; each call builds a new instance.
    /// </summary>
    static Player Black()
    {
        return new Player(false, TileType.Black, ThinkType.NegaMaxThink);
    }

    [Fact]
    public void ReverseFlipsAlongEveryDirectionAndRejectsIllegalSquares()
    {
        // The square at row 3, column 3 is ringed by White discs, with a Black disc beyond each
        // one in all eight directions.
        var grid = ToGrid(E8, ".B.B.B..", "..WWW...", ".BW.WB..", "..WWW...", ".B.B.B..", E8, E8);
        var dry = Board.CopyBoard(grid);
        // Without the last argument, Reverse only checks legality: it returns true and leaves the
        // copy unchanged.
        Assert.True(Board.Reverse(ref dry, 3, 3, TileType.Black));
        Assert.Equal(grid.Cast<TileType>(), dry.Cast<TileType>());

        // Row 2, column 2 already holds a White disc, and the corner flanks nothing, so both moves
        // are refused.
        Assert.False(Board.Reverse(ref grid, 2, 2, TileType.Black, false));
        Assert.False(Board.Reverse(ref grid, 0, 0, TileType.Black, false));
        Assert.True(Board.Reverse(ref grid, 3, 3, TileType.Black, false));
        // The 8 Black discs, the 8 flipped White ones and the placed disc make 17, leaving no
        // White disc.
        Assert.Equal(17, Board.GetNumColor(grid, TileType.Black));
        Assert.Equal(0, Board.GetNumColor(grid, TileType.White));
    }

    [Fact]
    public void GameEndsOnAFullBoardOrOneColour()
    {
        var opening = ToGrid(E8, E8, E8, "...WB...", "...BW...", E8, E8, E8);
        // The opening is neither finished nor one colour. A board with no empty square is
        // finished, and a board with only four Black discs is one colour.
        Assert.False(Board.IsFinished(opening) || Board.IsOneColor(opening));
        Assert.True(Board.IsFinished(ToGrid(B8, W8, B8, W8, B8, W8, B8, W8)));
        Assert.True(Board.IsOneColor(ToGrid(E8, E8, E8, "...BB...", "...BB...", E8, E8, E8)));
    }

    [Fact]
    public void EveryLevelReturnsALegalMoveOrAPass()
    {
        // The opening after Black's first move at row 2, column 3, with White to reply.
        var opening = ToGrid(E8, E8, "...B....", "...BB...", "...BW...", E8, E8, E8);
        var endgame = FromRecord(ProblemMaster.Get(1).hashBoard);
        foreach (var level in new[] { ComLevel.Level1, ComLevel.Level2, ComLevel.Level3 })
        {
            var white = new Player(true, TileType.White, ThinkType.NegaMaxThink) { Level = level };
            var start = Board.CopyBoard(opening);
            // ChoicePosition must leave the grid it is given unchanged.
            var move = white.ChoicePosition(opening, 2);
            Assert.Equal(start.Cast<TileType>(), opening.Cast<TileType>());
            // Reverse without false checks legality without moving, so every level sees the same
            // opening.
            Assert.True(Board.Reverse(ref opening, move.r, move.c, TileType.White));
            var black = new Player(true, TileType.Black, ThinkType.NegaMaxThink) { Level = level };
            // Black's choice on practice problem 1 must also be legal.
            move = black.ChoicePosition(Board.CopyBoard(endgame), 57);
            Assert.True(Board.Reverse(ref endgame, move.r, move.c, TileType.Black));
            // White's only empty square is the corner at row 7, column 7, and it flanks nothing
            // there, so every level must answer with a pass.
            Assert.True(Board.IsPass(white.ChoicePosition(ToGrid(B8, B8, B8, B8, B8, B8, B8, "BBBBBBW."), 60)));
        }
    }

    [Fact]
    public void GetResultAndHasUniqueAnswerScoreFewerDiscsAsTheWin()
    {
        // In each board Black can play the corner at row 0, column 0 and flip the White disc
        // beside it.
        var fewer = ToGrid(".WBWWWWW", W8, W8, W8, W8, W8, W8, W8);
        var more = ToGrid(".WBBBBBB", B8, B8, B8, B8, B8, B8, B8);
        var even = ToGrid(".WBBBBBB", B8, B8, B8, W8, W8, W8, W8);
        var twoWins = ToGrid(".WBWWWWW", W8, W8, W8, W8, W8, W8, "WWWWWBW.");
        // In fewer, Black ends with 3 discs against 61; fewer discs count as the win, so the
        // result is 1.
        Assert.Equal(1, Black().GetResult(fewer));
        // GetResult left the grid it was given, not a copy, unchanged.
        Assert.Equal(TileType.Empty, fewer[0, 0]);
        // In more, Black ends with all 64 discs, a loss of −1. In even, Black ends with
        // 6+1+1+24=32 against 32, a draw of 0.
        Assert.Equal(-1, Black().GetResult(Board.CopyBoard(more)));
        Assert.Equal(0, Black().GetResult(Board.CopyBoard(even)));
        Assert.True(Black().HasUniqueAnswer(fewer));
        Assert.False(Black().HasUniqueAnswer(more));
        // twoWins has a second winning move at row 7, column 7, which flips the White disc at
        // column 6, so the answer is not unique.
        Assert.False(Black().HasUniqueAnswer(twoWins));
    }

    [Fact]
    public void EloRatingMovesBothSidesByTheExpectedScore()
    {
        // For the same pair, the win and the loss lie 32 points apart, 1224 against 1192, with the
        // draw at 1208 between them.
        Assert.Equal(1224, EloRating.GetNewRating(1200, 1400, 1f));
        Assert.Equal(1208, EloRating.GetNewRating(1200, 1400, 0.5f));
        Assert.Equal(1192, EloRating.GetNewRating(1200, 1400, 0f));
        // The higher side loses 25 where the lower side gains 24; equal ratings move 16 on a win.
        Assert.Equal(1375, EloRating.GetNewRating(1400, 1200, 0f));
        Assert.Equal(1216, EloRating.GetNewRating(1200, 1200, 1f));
    }

    [Fact]
    public void ARatingChangeKeepsThePreviousRating()
    {
        PlayerPrefs.DeleteAll();
        // Each SetRating keeps the value it replaces under the before key for that level.
        PlayerScore.SetRating("Level2", 1300);
        PlayerScore.SetRating("Level2", 1250);
        Assert.Equal(1300, PlayerPrefs.GetInt(PlayerPrefKeys.GetBeforePlayerRatingKey("Level2")));
        Assert.Equal(1250, PlayerScore.GetRating("Level2"));

        // Setting Rating on a new Player writes through to PlayerScore, so the second instance's
        // write still records the first one's value as the before rating. The Level2 rating is
        // left untouched.
        Black().Rating = 1234;
        Black().Rating = 1240;
        Assert.Equal(1234, PlayerScore.BeforeRating);
        Assert.Equal(1240, PlayerScore.Rating);
        Assert.Equal(1250, PlayerScore.GetRating("Level2"));
    }

    [Fact]
    public void PatternIndexAndRotation()
    {
        var grid = ToGrid("B.W.....", E8, E8, E8, E8, E8, E8, E8);
        var points = new[] { new LatticePoint(0, 0), new LatticePoint(0, 1), new LatticePoint(0, 2), new LatticePoint(0, 3) }.ToList();
        // With empty as 0, Black as 1 and White as 2, as in FromRecord, the first point is the
        // lowest base-3 digit: 1·1 + 0·3 + 2·9 + 0·27 = 19.
        Assert.Equal(19, PatternSet.indexOfWeight(grid, points));

        // Rotate turns the board a quarter turn clockwise, sending (r, c) to (c, 7−r): (0,0) goes
        // to (0,7) and (0,2) to (2,7). Four turns give back the original board.
        var turned = PatternSet.Rotate(grid);
        Assert.Equal(TileType.Black, turned[0, 7]);
        Assert.Equal(TileType.White, turned[2, 7]);
        Assert.Equal(grid.Cast<TileType>(), PatternSet.Rotate(PatternSet.Rotate(PatternSet.Rotate(turned))).Cast<TileType>());
    }

    [Fact]
    public void EvaluateGradientAndLearnOverAllFourTurns()
    {
        var grid = ToGrid("B.W.....", E8, "..BW....", E8, E8, E8, E8, "......WB");
        var ones = Enumerable.Repeat(1f, PatternSet.TotalSize).ToArray();
        // With every weight set to 1, this board evaluates to 44 over all four turns.
        Assert.Equal(44f, PatternSet.Evaluate(grid, ones));

        var zeros = new float[PatternSet.TotalSize];
        // With zero weights the evaluation is 0, so target 1 gives a gradient summing to −44, the
        // negative of the all-ones value. The input array is left unchanged, and target 0 gives no
        // gradient at all.
        var gradient = PatternSet.Gradient(grid, 1, zeros);
        Assert.Equal(-44f, gradient.Sum());
        Assert.All(zeros, w => Assert.Equal(0f, w));
        Assert.All(PatternSet.Gradient(grid, 0, zeros), w => Assert.Equal(0f, w));

        // Learning from zero weights with target 1 returns the gradient itself. Target −1 returns
        // the very array that was passed in.
        var learned = PatternSet.Learn(grid, 1, zeros);
        Assert.Equal(gradient, learned);
        Assert.Same(zeros, PatternSet.Learn(grid, -1, zeros));
    }

    [Fact]
    public void ReadWithNoKifuFileThrows()
    {
        // The folder is created and kifu.txt removed, so Read meets a missing file; ThrowsAny
        // accepts any IOException subtype.
        Directory.CreateDirectory(Application.persistentDataPath + "/storage");
        File.Delete(Application.persistentDataPath + "/storage/kifu.txt");
        Assert.ThrowsAny<IOException>(() => PatternSet.Read());
    }
}
