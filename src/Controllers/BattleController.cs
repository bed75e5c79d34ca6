/*
 * Runs a reversi match on a grid of tile objects whose sprite names hold the board state. Every
 * read goes through ToGrid or GetTileState and every write through SetSpriteName, so the sprites
 * are the only copy of the position. Human moves arrive through OnTargetTileClicked, while Update
 * starts a computer player's search and MoveByComputer applies its answer after a short delay.
 * After each move or pass a snapshot goes into log, turn advances, and ShowReversablePoints marks
 * legal squares, detects the end and reports when the side to move has no move. At the end both
 * players' ratings are updated from the disc counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System;
using Statistics;
using Models;
using Models.Panels;

namespace Controllers
{
    public class BattleController : MonoBehaviour
    {
        [SerializeField]
        public Models.Panels.ConditionPanel conditionPanel;
        [SerializeField]
        public Models.Panels.BoardPanel boardPanel;
        [SerializeField]
        public GameOverPanel gameOverPanel;
        [SerializeField]
        public FooterPanel footerPanel;
        [SerializeField]
        public ExplanationPanel explanationPanel;
        [SerializeField]
        public AudioClip discMovedClip;

        /// <summary>
        /// Time.time when the current computer search began; MoveByComputer uses it to pad short
        /// searches.
        /// </summary>
        private float startTinkingTime;
        private AudioSource audioSource;
        /// <summary>
        /// Filled in Start in row-major order, top row first, and the row and col of each Tile
        /// component match its index here.
        /// </summary>
        public GameObject[,] tileMatrix = new GameObject[Board.size,Board.size];
        GameObject latestPoint = null;
        /// <summary>
        /// Starts at 1; odd values are sente's turn and even values gote's, and Undo steps it back.
        /// </summary>
        public int turn = 1;
        /// <summary>
        /// Counts consecutive passes: any placed disc resets it to 0, and reaching 2 ends the game.
        /// </summary>
        int continuousNumPass = 0;
        bool isGameStarted = true;
        /// <summary>
        /// One board snapshot per position: the initial one from Start, then one after each move or
        /// pass. Undo pops from the end but never removes the first entry.
        /// </summary>
        List<Board> log = new List<Board>();
        Player sentePlayer;
        Player gotePlayer;

        void InitializeComInfo()
        {
            // Only the Level1 key is checked; when it is absent, the ratings of all three levels
            // are seeded together.
            if (!PlayerPrefs.HasKey(PlayerPrefKeys.GetPlayerRatingKey(ComLevel.Level1.ToString())))
            {
                PlayerScore.SetRating(ComLevel.Level1.ToString(), 1500);
                PlayerScore.SetRating(ComLevel.Level2.ToString(), 1000);
                PlayerScore.SetRating(ComLevel.Level3.ToString(), 900);
            }
        }

        public bool IsGameOver { get; private set; }

        private Player ControllablePlayer
        {
            get
            {
                // Example: turns 1 and 3 give sentePlayer, turn 2 gives gotePlayer.
                return turn % 2 == 1 ? sentePlayer : gotePlayer;
            }
        }

        void Start()
        {
            audioSource = GetComponent<AudioSource>();
            // With no stored rating for the player, the explanation panel is shown first.
            if (!PlayerScore.HasRating (PlayerScore.Id)) {
                explanationPanel.gameObject.SetActive (true);
            }
            InitializeComInfo();
            //プレイヤーを用意する
            sentePlayer = new Player(false,TileType.Black, ThinkType.RandomThink);
            gotePlayer = new Player(false,TileType.White, ThinkType.NegaMaxThink);
            IsGameOver = false;
            var tiles = GameObject.FindGameObjectsWithTag (Apps.Tag.Tile);
            // Orders tiles top row first (larger local y first, scaled by 1000 so the row
            // dominates), then left to right by x. Example: a tile at y=1 against one at y=0 gives
            // -1000, so it sorts first.
            Array.Sort(tiles, (a, b) => (int)((-a.transform.localPosition.y+b.transform.localPosition.y) *1000) +(int)(a.transform.localPosition.x - b.transform.localPosition.x));
            for(int i=0;i<tiles.Length;i++)
            {
                // r = i / size and c = i % size, so consecutive sorted tiles fill one row before
                // moving down to the next.
                int r = i/Board.size;
                int c = i%Board.size;
                tiles[i].GetComponent<Tile>().row=r;
                tiles[i].GetComponent<Tile>().col=c;
                tileMatrix[r,c]=tiles[i];
            }
            // Opening position: white on the (3,3)-(4,4) diagonal, black on the other two center
            // squares.
            SetSpriteName(3,3,ReversiSpriteName.WhiteDisc);
            SetSpriteName(3,4,ReversiSpriteName.BlackDisc);
            SetSpriteName(4,3,ReversiSpriteName.BlackDisc);
            SetSpriteName(4,4,ReversiSpriteName.WhiteDisc);

            // Initial snapshot, which Undo keeps as its floor.
            log.Add(new Board(ToGrid()));
            ShowReversablePoints();
        }

        private System.Collections.IEnumerator MoveByComputer(LatticePoint next)
        {
            // Waits until 0.6 s have passed since the search began: a search of 0.2 s waits 0.4 s
            // more, one of 1 s waits 0.
            yield return new WaitForSeconds(Mathf.Max(0, 0.6f - (Time.time - startTinkingTime)));
            // A pass counts toward the two-in-a-row end; the IsGameOver guard makes sure ratings
            // are recorded only once.
            if(Board.IsPass(next))
            {
                continuousNumPass++;
                if(continuousNumPass==2 && !IsGameOver)
                {
                    IsGameOver=true;
                    UpdateRating();
                    gameOverPanel.ShowResult(GetBattleResult());
                }
            }
            else
            {
                continuousNumPass=0;
                // Applies the move for real (isDryRun false) for the side to move, which is still
                // the computer because turn has not advanced yet.
                Reverse (next.r, next.c,ControllablePlayer.color,false);
                audioSource.clip = discMovedClip;
                audioSource.Play();
                latestPoint=tileMatrix[next.r, next.c];
            }
            log.Add(new Board(ToGrid()));
            // Must come before turn++: ControllablePlayer depends on turn, so clearing it
            // afterwards would reset the other player's flag and leave the computer marked as
            // thinking.
            ControllablePlayer.isThinking = false;
            turn++;
            // True means the new side has no legal square, so the pass is taken automatically;
            // that pass can be the second in a row and end the game.
            var enabledPass = ShowReversablePoints ();
            if (enabledPass) {
                // パスできる場合は勝手にターンを進める
                Pass();
            }
        }

        void Update()
        {
            if (!isGameStarted) {
                return;
            }
            if (IsGameOver) {
                return;
            }
            // Setting isThinking stops a second search from being launched on later frames while
            // one is still running.
            if (ControllablePlayer.isNpc && !(ControllablePlayer.isThinking))
            {
                ControllablePlayer.isThinking = true;
                {
                    startTinkingTime=Time.time;
                    // The board is read from the sprites here, before the work leaves this thread,
                    // and only this array is handed to the search.
                    var grid = ToGrid();
                    Debug.Log ("Level: " + ControllablePlayer.Level);
                    // The search runs inside Loom.RunAsync, and its result comes back through
                    // Loom.QueueOnMainThread, so the coroutine and all sprite updates start from
                    // the main thread.
                    Loom.RunAsync(() => {
                        var next = ControllablePlayer.ChoicePosition(grid, turn);
                        Loom.QueueOnMainThread(() => {
                            StartCoroutine(MoveByComputer(next));
                        });
                    });  
                }
            }
        }
        
        public TileType GetTileState(int tr, int tc)
        {
            return ToTileState(GetSpriteName(tr,tc));
        }
        private void SetSpriteName(int tr, int tc, string spriteName)
        {
            GetSprite (tr, tc).spriteName=spriteName;
            // Empty sprites keep their current tint so the highlights from ShowReversablePoints
            // survive redraws; disc sprites are reset to opaque white.
            if (spriteName != ReversiSpriteName.Empty) {
                GetSprite (tr, tc).color = UnityEngine.Color.white;
            }
        }
        private UISprite GetSprite(int tr, int tc)
        {
            // The disc sprite is the tile's first child.
            return tileMatrix [tr, tc].transform.GetChild (0).GetComponent<UISprite> ();
        }
        private string GetSpriteName(int tr, int tc)
        {
            return GetSprite(tr,tc).spriteName;
        }
        private bool IsEmpty(int r, int c)
        {
            if(!Board.InBoard(r,c))return false;
            return GetTileState(r,c)==TileType.Empty;
        }
        /// <summary>
        /// Any sprite name other than the two disc names, including the empty one, reads as Empty.
        /// </summary>
        static TileType ToTileState(string spriteName)
        {
            if (spriteName == ReversiSpriteName.BlackDisc)
            {
                return TileType.Black;
            }
            if(spriteName == ReversiSpriteName.WhiteDisc)
            {
                return TileType.White;
            }
            return TileType.Empty;
        }
        private string ToTileSpriteName(TileType state)
        {
            switch(state)
            {
            case TileType.Black:
                return ReversiSpriteName.BlackDisc;
            case TileType.White:
                return ReversiSpriteName.WhiteDisc;
            case TileType.Empty:
                return ReversiSpriteName.Empty;
            default:
                // An unknown state gives an empty name, which ToTileState reads back as Empty.
                return string.Empty;
            }
        }
        public TileType[,] ToGrid()
        {
            TileType[,] ret = new TileType[Board.size,Board.size];
            for(int r=0;r<Board.size;r++)for(int c=0;c<Board.size;c++)
            {
                ret[r,c]=GetTileState(r,c);
            }
            return ret;
        }

        /// <summary>
        /// Round-trips through a grid: it reads all sprites, lets Board.Reverse place and flip (or
        /// only test, when isDryRun is true), then rewrites every sprite from the grid. Callers
        /// treat the returned value as whether the square is a legal move.
        /// </summary>
        public bool Reverse(int tr, int tc, TileType tileState, bool isDryRun = true)
        {
            var grid = ToGrid();
            bool result = Board.Reverse(ref grid, tr, tc, tileState, isDryRun);
            for(int r=0;r<Board.size;r++)for(int c=0;c<Board.size;c++)
            {
                SetSpriteName(r,c,ToTileSpriteName(grid[r,c]));
            }
            return result;
        }
        /// <summary>
        /// 石が置ける場所を表示する
        /// </summary>
        /// <returns><c>true</c>石が置ける場所がない場合、<c>false</c> そうでない場合</returns>
        private bool ShowReversablePoints()
        {
            // Stays true only if no empty square is legal for the side to move.
            bool IsNothingToPut = true;
            for(int r=0;r<Board.size;r++)for(int c=0;c<Board.size;c++)
            {
                if(IsEmpty(r,c))
                {
                    // Dry run for each empty square. Each call redraws all sprites, but empty ones
                    // keep their tint, so the colors set earlier in this loop are not lost.
                    if(Reverse (r,c,ControllablePlayer.color))
                    {
                        // Legal squares get a faint yellow tint (alpha 0.1); illegal empty ones
                        // are nearly invisible (alpha 0.01).
                        GetSprite(r,c).color = new Color (1f, 1f, 0f, 0.1f);
                        IsNothingToPut = false;
                    }
                    else
                    {
                        GetSprite(r,c).color = new Color (1f, 1f, 1f, 0.01f);
                    }
                }
                else
                {
                    GetSprite(r,c).color = UnityEngine.Color.white;
                }
            }
            var grid = ToGrid();
            // The IsGameOver guard keeps ratings from being updated twice when a pass has already
            // ended the game.
            if(!IsGameOver && (Board.IsFinished(grid) || Board.IsOneColor(grid)))
            {
                IsGameOver=true;
                UpdateRating();
                gameOverPanel.ShowResult(GetBattleResult());
            }
            boardPanel.SetNumBlack(GetNum(ReversiSpriteName.BlackDisc));
            boardPanel.SetNumWhite(GetNum(ReversiSpriteName.WhiteDisc));
            return IsNothingToPut;
        }

        public void OnTargetTileClicked(GameObject obj)
        {
            // Clicks are ignored while the computer is to move; an illegal square makes Reverse
            // return false, and then nothing changes.
            if(ControllablePlayer.isNpc){return;}
            int r = obj.GetComponent<Tile>().row;
            int c = obj.GetComponent<Tile>().col;
            if(Reverse(r, c, ControllablePlayer.color, false))
            {
                audioSource.clip = discMovedClip;
                audioSource.Play();
                // The snapshot is taken before turn++ and the highlight refresh, the same order as
                // in MoveByComputer.
                log.Add(new Board(ToGrid()));
                turn++;
                ShowReversablePoints();
                latestPoint=tileMatrix[r,c];
                continuousNumPass=0;
            }
        }


        /// <summary>
        /// The parameter is a sprite name, not a TileType; tiles are counted by exact sprite-name
        /// match.
        /// </summary>
        private int GetNum(string color)
        {
            int result = 0;
            for(int r=0;r<Board.size;r++)for(int c=0;c<Board.size;c++)
            {
                if(GetSpriteName(r,c)==color)
                {
                    result++;
                }
            }
            return result;
        }
        private BattleResultType GetBattleResult()
        {
            // Scored from the human's side: human discs add and computer discs subtract. Example:
            // human 40, computer 24 gives 16, a Win; 32 each gives 0, a Draw.
            int point = 0;
            point += (sentePlayer.isNpc ? -1 : 1) * GetNum(ToTileSpriteName(sentePlayer.color));
            point += (gotePlayer.isNpc ? -1 : 1) * GetNum(ToTileSpriteName(gotePlayer.color));
            if (point < 0) {
                return BattleResultType.Lose;
            }
            if (point == 0) {
                return BattleResultType.Draw;
            }
            return BattleResultType.Win;
        }

        private void Pass()
        {
            // The unchanged board is still logged, so Undo steps back over a pass as one entry.
            log.Add(new Board(ToGrid()));
            continuousNumPass++;
            if (continuousNumPass == 2 && !IsGameOver)
            {
                IsGameOver=true;
                UpdateRating();
                gameOverPanel.ShowResult(GetBattleResult());
            }
            turn++;
            ShowReversablePoints();
        }

        public void Undo()
        {
            // At least two entries are needed, so the initial snapshot is never removed; each call
            // restores the previous position and steps turn back by one.
            if (log.Count > 1)
            {
                log.RemoveAt(log.Count - 1);
                var b = log[log.Count - 1];
                for(int r=0;r<Board.size;r++)for(int c=0;c<Board.size;c++)
                {
                    SetSpriteName(r,c,ToTileSpriteName(b.grid[r,c]));
                }
                turn--;
                ShowReversablePoints();
            }
        }

        private void StartButtonClicked()
        {
            isGameStarted = true;
            // The human plays sente when black is selected, and the other side becomes the
            // computer; both players get the selected level.
            var isHumanTeban = Apps.Config.SelectedTeban == TileType.Black;
            sentePlayer.isNpc = !isHumanTeban;
            gotePlayer.isNpc = isHumanTeban;
            sentePlayer.Level = Apps.Config.SelectedComLevel;
            gotePlayer.Level = Apps.Config.SelectedComLevel;
            conditionPanel.gameObject.SetActive (false);
            boardPanel.SetUp(sentePlayer.Id, gotePlayer.Id, sentePlayer.Rating, gotePlayer.Rating);
        }

        private void UndoButtonClicked()
        {
            if(ControllablePlayer.isNpc){return;}
            continuousNumPass = 0;
            // The two undos remove the computer's reply and then the human's last move, which
            // returns play to the human. If only one entry sits above the initial snapshot, the
            // second call does nothing.
            Undo();
            Undo();
        }
        private void PassButtonClicked()
        {
            if(ControllablePlayer.isNpc){return;}
            Pass();
        }
        private System.Collections.IEnumerator ProcessRestart()
        {
            // The Loom object is kept across the scene reload, and the battle scene is loaded
            // again after 0.5 s.
            var loom = GameObject.Find ("Loom");
            if (loom != null) {
                Debug.Log ("Loom must not be destroyed");
                DontDestroyOnLoad(loom);
            }
            yield return new WaitForSeconds (0.5f);
            Debug.Log ("Restart");
            Application.LoadLevel(Apps.Scene.Battle);
        }
        private void RestartButtonClicked()
        {
            StartCoroutine (ProcessRestart());
        }
        private void HelpButtonClicked()
        {
            explanationPanel.gameObject.SetActive (true);
        }
        /// <summary>
        /// Elo score from sente's view: 1 for more discs, 0.5 for an equal count, 0 for fewer.
        /// </summary>
        private float GetSenteWinScore()
        {
            var diff = GetNum (ToTileSpriteName (sentePlayer.color)) - GetNum (ToTileSpriteName (gotePlayer.color));
            if (diff < 0) {
                return 0.0f;
            }
            if (diff == 0) {
                return 0.5f;
            }
            return 1.0f;
        }

        private void UpdateRating()
        {
            // Both ratings are read before either is written, so each new rating uses the
            // opponent's old one. Example: sente 30 discs and gote 34 gives sente a score of 0 and
            // gote 1.0.
            var senteRating = sentePlayer.Rating;
            var goteRating = gotePlayer.Rating;
            var senteScore = GetSenteWinScore();
            var senteNewRating = EloRating.GetNewRating(senteRating, goteRating, senteScore);
            var goteNewRating = EloRating.GetNewRating(goteRating, senteRating, 1.0f - senteScore);
            // レートを保存する
            sentePlayer.Rating = senteNewRating;
            gotePlayer.Rating = goteNewRating;
        }

        private string SnsMessage
        {
            get
            {
                // The share text embeds PlayerScore.Rating. It is in Japanese when the system
                // language is Japanese and in English otherwise.
                if (Application.systemLanguage == SystemLanguage.Japanese) {
                    return "私の大人度は" + PlayerScore.Rating.ToString() + "です。あなたの大人度は？負けるが勝ちの【大人のリバーシ】で大人度チェック！ [Android]http://app.example/ja #大人のリバーシ";
                }
                return "My rating is " + PlayerScore.Rating.ToString() + ". How about your rating? To lose is to win. Business Reversi [Android] http://app.example/en #business_reversi";
            }
        }
        private void LineButtonClicked(GameObject target)
        {
            // The message is URL-escaped before it is appended as a query value, and the resulting
            // address is opened with Application.OpenURL.
            var url = "http://line.naver.jp/R/msg/text/?" + WWW.EscapeURL(SnsMessage);
            Debug.Log (url);
            Application.OpenURL (url);
        }
        private void TwitterButtonClicked(GameObject target)
        {
            var url = "http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(SnsMessage);
            Debug.Log (url);
            Application.OpenURL (url);
        }
    }
}
