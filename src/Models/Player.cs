/*
 * Chooses moves for a computer Reversi player and keeps player ratings. ChoicePosition picks a
 * search depth by Level, resets the shared path list and runs AlphaBeta from the player's own
 * color. The search stores the chosen move in path at the index equal to the starting depth, and
 * the caller reads it back from there. Leaves are scored by Evaluate, whose branch depends on the
 * battlePhase field that Level3Think sets from the turn number. HasUniqueAnswer and GetResult
 * reuse the same searches to analyse a position instead of picking a move, and ratings go through
 * PlayerPrefs under keys built from Id.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using UnityEngine;

namespace Models
{
    public class Player
    {
        public bool isThinking;

        /// <summary>
        /// Game stage read by Evaluate. In this file only Level3Think assigns it, and the value
        /// carries over from one call to the next.
        /// </summary>
        private BattlePhase battlePhase;

        /// <summary>
        /// 思考アルゴリズム
        /// </summary>
        private ThinkType ThinkType;

        /// <summary>
        /// Count of first-level moves whose MiniMax score is positive. HasUniqueAnswer resets it,
        /// and MiniMax increments it only when depth equals maxDepth.
        /// </summary>
        private int numAnswer;

        /// <summary>
        /// 探索する最大深さ
        /// </summary>
        private int maxDepth;

        /// <summary>
        /// Weight for each square, the same under left-right and top-bottom mirroring: corners +30,
        /// squares diagonal to a corner -15, edge squares beside a corner -12. In this file only
        /// CalculateFromEvalBoard reads it.
        /// </summary>
        public int[,] evaluateBoard = new int[8, 8] {
		{30, -12, 0, -1, -1, 0, -12, 30},
		{-12, -15, -3, -3, -3, -3, -15, -12},
		{0, -3, 0, -1, -1, 0, -3, 0},
		{-1, -3, -1, -1, -1, -1, -3, -1},
		{-1, -3, -1, -1, -1, -1, -3, -1},
		{0, -3, 0, -1, -1, 0, -3, 0},
		{-12, -15, -3, -3, -3, -3, -15, -12},
		{30, -12, 0, -1, -1, 0, -12, 30}
        };

        /// <summary>
        /// NPCか
        /// </summary>
        public bool isNpc = true;

        public TileType color;


        /// <summary>
        /// 打たれる手
        /// </summary>
        private List<LatticePoint> path = new List<LatticePoint>();

        public Player(bool isNpc, TileType color, ThinkType thinkType)
        {
            this.isNpc = isNpc;
            this.color = color;
            this.ThinkType = thinkType;

            // Filling 100 pass placeholders lets the search index path[depth] directly for every
            // depth used here, up to 20, without growing the list.
            for (int i = 0; i < 100; i++)
            {
                path.Add(PassCoord);
            }
        }

        /// <summary>
        /// ひよこ
        /// </summary>
        bool isChiken = true;

        /// <summary>
        /// レベル（思考手段）
        /// </summary>
        public ComLevel Level { get; set; }

        public string Id
        {
            get
            {
                // An NPC is keyed by its level name and a human by the fixed PlayerScore.Id, so
                // each computer level keeps its own stored rating.
                return isNpc ? Level.ToString() : PlayerScore.Id;
            }
        }

        public int BeforeRating
        {
            get
            {
                return PlayerPrefs.GetInt(PlayerPrefKeys.GetBeforePlayerRatingKey(Id), PlayerScore.DefaultRating);
            }
            set
            {
                PlayerPrefs.SetInt(PlayerPrefKeys.GetBeforePlayerRatingKey(Id), value);
            }
        }
        public int Rating
        {
            get
            {
                return PlayerPrefs.GetInt(PlayerPrefKeys.GetPlayerRatingKey(Id), PlayerScore.DefaultRating);
            }
            set
            {
                // The current value is copied to the before-rating key first, so after each
                // assignment through this setter BeforeRating holds the previous rating.
                BeforeRating = Rating;
                PlayerPrefs.SetInt(PlayerPrefKeys.GetPlayerRatingKey(Id), value);
            }
        }

        /// <summary>
        /// 評価関数
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        private int CalculateFromEvalBoard(TileType[,] grid)
        {
            // Adds the weights of squares holding the player's discs and subtracts those holding
            // the opponent's; empty squares add nothing. For example, an own disc at (0,0) adds
            // 30, and an opponent disc at (1,1) adds 15, because -(-15) = 15.
            int score = 0;
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    if (grid[r, c] == color)
                    {
                        score += evaluateBoard[r, c];
                    }
                    else if (grid[r, c] == OpponentColor)
                    {
                        score -= evaluateBoard[r, c];
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// 石の数の差
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        private int CalculateDiff(TileType[,] grid)
        {
            // Own disc count minus opponent disc count, so on an 8x8 board the result lies between
            // -64 and 64. For example, 20 own discs against 15 give 5.
            int score = 0;
            TileType opponentColor = OpponentColor;
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    if (grid[r, c] == color)
                    {
                        score++;
                    }
                    else if (grid[r, c] == opponentColor)
                    {
                        score--;
                    }
                }
            }
            return score;
        }

        /// <summary>
        /// 評価関数
        /// </summary>
        /// <returns></returns>
        private int Evaluate(TileType[,] grid)
        {
            // Every phase is scored by disc difference. The final multiplication flips the sign
            // while isChiken is true, so the search then prefers positions where the opponent
            // holds more discs; a difference of +5 becomes -5.
            int score = 0;

            switch (battlePhase)
            {
                case BattlePhase.Opening:
                case BattlePhase.MiddleGame:
                    if (Level == ComLevel.Level3)
                    {
                        score = CalculateDiff(grid);
                    }
                    else
                    {
                        score = CalculateDiff(grid);
                    }
                    break;
                case BattlePhase.EndGame:
                    score = CalculateDiff(grid);
                    break;
            }

            return (isChiken ? -1 : 1) * score;
        }

        public TileType OpponentColor
        {
            get
            {
                return color == TileType.Black ? TileType.White : TileType.Black;
            }
        }
        private TileType AnothoerColor(TileType bw)
        {
            return bw == TileType.Black ? TileType.White : TileType.Black;
        }
        /// <summary>
        /// Builds a new (-1,-1) object on each read, so placeholders never share one instance.
        /// </summary>
        private LatticePoint PassCoord
        {
            get
            {
                return new LatticePoint(-1, -1);
            }
        }
        /// <summary>
        /// 2^29 = 536870912 is far beyond any disc difference, and its negation still fits in an
        /// int, so it serves as an open bound.
        /// </summary>
        public int INF
        {
            get
            {
                return 1 << 29;
            }
        }
        /// <summary>
        /// A pass is recognised by the row alone being -1.
        /// </summary>
        public static bool IsPass(LatticePoint point)
        {
            return point.r == -1;
        }

        /// <summary>
        /// ミニマックス法
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bw"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        private int MiniMax(TileType[,] grid, TileType bw, int depth)
        {
            // Plain minimax: when bw is the player's color the level maximises, otherwise it
            // minimises. Each call copies grid into beforeBoard and restores grid from it after
            // each tried square, so every candidate at this level starts from the same position.
            // The best square is recorded in path[depth].
            if (depth == 0)
            {
                return Evaluate(grid);
            }
            LatticePoint bestCoord = PassCoord;
            TileType[,] beforeBoard = Board.CopyBoard(grid);
            bool setFlag = false;
            int best = (bw == this.color ? -INF : INF);
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    if (Board.Reverse(ref grid, r, c, bw, false))
                    {
                        setFlag = true;
                        if (Board.IsPass(path[depth])) path[depth] = new LatticePoint(r, c);
                        int tempScore = MiniMax(grid, Board.OpponentColor(bw), depth - 1);
                        // At the first level (depth == maxDepth), each move with a positive score
                        // counts as one winning answer.
                        if (tempScore > 0 && depth == maxDepth) numAnswer++;
                        if (bw == this.color)
                        {
                            if (best < tempScore)
                            {
                                best = tempScore;
                                bestCoord.r = r; bestCoord.c = c;
                                // bestCoord is one LatticePoint object, so after it is stored,
                                // later changes to its r and c also change the stored entry.
                                path[depth] = bestCoord;
                            }
                        }
                        else
                        {
                            if (tempScore < best)
                            {
                                best = tempScore;
                                bestCoord.r = r; bestCoord.c = c;
                                path[depth] = bestCoord;
                            }
                        }

                        grid = Board.CopyBoard(beforeBoard);
                    }
                }
            }
            // No square could be played for bw, so the turn passes: the opponent moves next, and
            // the pass uses up one level of depth. At the first level, a positive result after the
            // pass also counts as an answer.
            if (!setFlag)
            {
                int tempScore = MiniMax(grid, Board.OpponentColor(bw), depth - 1);
                if (tempScore > 0 && depth == maxDepth) numAnswer++;
                return tempScore;
            }
            return best;
        }

        /// <summary>
        /// アルファベート法
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="bw"></param>
        /// <param name="depth"></param>
        /// <param name="lb"></param>
        /// <param name="ub"></param>
        /// <returns></returns>
        private int AlphaBeta(TileType[,] grid, TileType bw, int depth, int lb, int ub)
        {
            if (depth == 0)
            {
                return Evaluate(grid);
            }
            LatticePoint bestCoord = PassCoord;
            TileType[,] beforeBoard = Board.CopyBoard(grid);
            bool setFlag = false;

            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    if (Board.Reverse(ref grid, r, c, bw, false))
                    {
                        setFlag = true;
                        // Records the first playable square at this depth as a fallback, so
                        // path[depth] does not stay a pass when no move beats the starting bound.
                        if (Board.IsPass(path[depth])) path[depth] = new LatticePoint(r, c);
                        // The same lb/ub window is passed down. The child's result then raises
                        // this level's lb when the player moves, or lowers ub when the opponent
                        // moves.
                        int tempScore = AlphaBeta(grid, Board.OpponentColor(bw), depth - 1, lb, ub);
                        if (bw == this.color)
                        {
                            if (lb < tempScore)
                            {
                                lb = tempScore;
                                bestCoord.r = r; bestCoord.c = c;
                                path[depth] = bestCoord;
                            }
                        }
                        else
                        {
                            if (tempScore < ub)
                            {
                                ub = tempScore;
                                bestCoord.r = r; bestCoord.c = c;
                                path[depth] = bestCoord;
                            }
                        }
                        grid = Board.CopyBoard(beforeBoard);
                        // Once lb >= ub, the remaining squares cannot change the parent's choice,
                        // so the loop stops and returns ub. For example, if ub is 4 and a reply
                        // raises lb from 3 to 5, the call returns 4.
                        if (lb >= ub)
                        {
                            return ub;
                        }
                    }
                }
            }
            if (!setFlag)
            {
                return AlphaBeta(grid, Board.OpponentColor(bw), depth - 1, lb, ub);
            }
            // The maximising side reports its raised lower bound, and the minimising side reports
            // its lowered upper bound.
            return bw == this.color ? lb : ub;
        }

        private int Sum(TileType[,] grid)
        {
            // Black count minus white count, whatever color this player has.
            int sum = 0;
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    if (grid[r, c] == TileType.Black)
                    {
                        ++sum;
                    }
                    else if (grid[r, c] == TileType.White)
                    {
                        --sum;
                    }
                }
            }
            return sum;
        }

        /// <summary>
        /// 初級
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="turn"></param>
        /// <returns></returns>
        private LatticePoint Level1Think(TileType[,] grid, int turn)
        {
            // Depth 1 looks only at the player's own immediate moves. Entries 0 to depth are reset
            // to pass first, so a move from an earlier search cannot be returned. If no square is
            // playable, the result stays a pass.
            var depth = 1;
            for (int i = 0; i <= depth; i++)
            {
                path[i] = PassCoord;
            }
            AlphaBeta(Board.CopyBoard(grid), color, depth, -INF, INF);
            return path[depth];
        }

        /// <summary>
        /// 中級
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="turn"></param>
        /// <returns></returns>
        private LatticePoint Level2Think(TileType[,] grid, int turn)
        {
            // Same procedure as level 1, five plies deep.
            var depth = 5;
            for (int i = 0; i <= depth; i++)
            {
                path[i] = PassCoord;
            }
            AlphaBeta(Board.CopyBoard(grid), color, depth, -INF, INF);
            return path[depth];
        }

        /// <summary>
        /// 上級
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="turn"></param>
        /// <returns></returns>
        private LatticePoint Level3Think(TileType[,] grid, int turn)
        {
            // Depth and battlePhase follow the turn number. Up to turn 20, depth stays 6 and the
            // phase is left as it was. Turns 21 to 50 set MiddleGame. Above 50 the phase becomes
            // EndGame and the search goes 20 plies, so turn 51 gives depth 20.
            int depth = 6;
            if (turn > 50)
            {
                battlePhase = BattlePhase.EndGame;
                depth = 20;
            }
            else if (turn > 20)
            {
                battlePhase = BattlePhase.MiddleGame;
            }
            for (int i = 0; i <= depth; i++)
            {
                path[i] = PassCoord;
            }
            AlphaBeta(Board.CopyBoard(grid), color, depth, -INF, INF);
            return path[depth];
        }

        /// <summary>
        /// gridに対する最善の勝敗を返す。
        /// </summary>
        /// <param name="grid"></param>
        /// <returns>勝ちなら1、引き分けなら0、負けなら-1</returns>
        public int GetResult(TileType[,] grid)
        {
            // Searches 15 plies from the player's color with a full window and keeps only the
            // sign: a score of 7 gives 1, 0 gives 0, and -3 gives -1.
            var depth = 15;
            var score = AlphaBeta(Board.CopyBoard(grid), color, depth, -INF, INF);
            if (score > 0)
            {
                return 1;
            }
            else if (score == 0)
            {
                return 0;
            }
            return -1;
        }

        /// <summary>
        /// ミニマックス法で正解手数の個数を数える。1個ならTrue
        /// </summary>
        /// <param name="grid"></param>
        /// <returns></returns>
        public bool HasUniqueAnswer(TileType[,] grid)
        {
            // maxDepth is set to the same 15 so MiniMax can recognise first-level calls. numAnswer
            // is cleared so counts from earlier calls do not carry over.
            var depth = maxDepth = 15;
            numAnswer = 0;
            MiniMax(Board.CopyBoard(grid), color, depth);
            return numAnswer == 1;
        }

        /// <summary>
        /// 思考を行う
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="turn"></param>
        /// <returns></returns>
        public LatticePoint ChoicePosition(TileType[,] grid, int turn)
        {
            // Any level other than Level1 or Level2 uses the level 3 search.
            switch (Level)
            {
                case ComLevel.Level1:
                    return Level1Think(grid, turn);
                case ComLevel.Level2:
                    return Level2Think(grid, turn);
                case ComLevel.Level3:
                    return Level3Think(grid, turn);
                default:
                    return Level3Think(grid, turn);
            }
        }
    }
}
