/*
 * Runs a practice game of reversi on a grid of tile objects whose sprites are the live board. The
 * sprites are read back into a TileType grid whenever a rule check is needed, and moves and undos
 * rewrite them. Start arranges the tiles into a matrix, loads a problem board and logs it. Turns
 * then alternate between human clicks and a computer search that runs off the main thread and
 * applies its move in a coroutine. After each step, ShowReversablePoints highlights legal squares,
 * updates the disc counts and checks for game over, and moves and passes append a snapshot to the
 * log that undo uses.
 */
using UnityEngine;
using Models;
using Models.Masters;
using Models.Panels;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Numerics;

public class PracticeController : MonoBehaviour {

    /// <summary>
    /// リバーシ盤画面
    /// </summary>
    public Models.Panels.BoardPanel boardPanel;
    /// <summary>
    /// ボタンパネル
    /// </summary>
    public FooterPanel footerPanel;
    /// <summary>
    /// ゲームオーバーパネル
    /// </summary>
    public GameOverPanel gameOverPanel;
    /// <summary>
    /// 石を置いたときのSE
    /// </summary>
    public AudioClip discMovedClip;

    /// <summary>
    /// 思考開始時間
    /// </summary>
    private float startTinkingTime;

    /// <summary>
    /// サウンド再生用
    /// </summary>
    private AudioSource audioSource;

    /// <summary>
    /// マスの全知情報
    /// </summary>
    public GameObject[,] tileMatrix = new GameObject[Board.size, Board.size];

    /// <summary>
    /// ターン数 奇数:先手 偶数:後手
    /// </summary>
    public int turn = 1;

    /// <summary>
    /// ゲーム開始済みかどうか
    /// </summary>
    private bool isGameStarted = true;

    /// <summary>
    /// ログ
    /// </summary>
    private List<Board> log = new List<Board>();

    // 直前に石を置いた場所
    private GameObject latestPoint;

    // 連続して石を置けないとき
    private int continuousNumPass = 0;

    // 先手プレイヤー
    private Player sentePlayer;
    // 後手プレイヤー
    private Player gotePlayer;

    /// <summary>
    /// 手番のプレイヤー
    /// </summary>
    private Player ControllablePlayer
    {
        // Odd turn numbers belong to the first player and even ones to the second, so turn 61 is
        // the first player's.
        get { return turn % 2 == 1 ? sentePlayer : gotePlayer; }
    }

    /// <summary>
    /// ゲームオーバーかどうか
    /// </summary>
    public bool IsGameOver { get; private set; }

    /// <summary>
    /// コンピュータのレーティング初期値を設定する
    /// </summary>
    private void InitializeComInfo()
    {
        // Ratings are seeded only when the Level1 rating key is missing, and all three levels are
        // written together.
        if (!PlayerPrefs.HasKey(PlayerPrefKeys.GetPlayerRatingKey(ComLevel.Level1.ToString())))
        {
            PlayerScore.SetRating(ComLevel.Level1.ToString(), 1500);
            PlayerScore.SetRating(ComLevel.Level2.ToString(), 1000);
            PlayerScore.SetRating(ComLevel.Level3.ToString(), 900);
        }
    }

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        // カウントを合わせる
        InitializeComInfo();

        // Both player records are created here; StartButtonClicked later rewrites which one is
        // computer-controlled and at what level.
        sentePlayer = new Player(false, TileType.Black, ThinkType.RandomThink);
        gotePlayer = new Player(true, TileType.White, ThinkType.NegaMaxThink);
        IsGameOver = false;
        
        // タグからGameObject配列を取得
        GameObject[] objects = GameObject.FindGameObjectsWithTag(Apps.Tag.Tile);

        // 左右上下の座標を使ってソート
        System.Array.Sort(objects ,
        delegate (GameObject a, GameObject b) {
            // The y difference is scaled by 1000 so it outweighs the x difference: higher tiles
            // sort first, and within a row tiles sort left to right. For a at y 100 and b at y 50
            // the result is -50000, which puts a first.
            return (int)((-a.transform.localPosition.y + b.transform.localPosition.y) * 1000f) + (int)(a.transform.localPosition.x - b.transform.localPosition.x);
       });

        // 行列の形にする
        for (int i = 0; i < objects.Length; i++)
        {
            // In that sorted order, index 10 on an 8-wide board becomes row 1, column 2.
            int tr = i / Board.size;
            int tc = i % Board.size;
            objects[i].GetComponent<Tile>().row = tr;
            objects[i].GetComponent<Tile>().col = tc;
            this.tileMatrix[tr, tc] = objects[i];
        }
        
        // 問題マスターを取得
        var problemMater = ProblemMaster.Get(1);

        // ハッシュを盤に書き込み
        turn = 1;
        // Each character fills one square in row order: '1' is black, '2' is white and anything
        // else is empty. Turn starts at 1 and gains one per disc, so 60 discs give turn 61.
        for (int i = 0; i < problemMater.hashBoard.Length; i++)
        {
            int tr = i / Board.size;
            int tc = i % Board.size;
            string spriteName = ReversiSpriteName.Empty;
            if (problemMater.hashBoard[i] == '1')
            {
                spriteName = ReversiSpriteName.BlackDisc;
                turn++;
            }
            else if (problemMater.hashBoard[i] == '2')
            {
                spriteName = ReversiSpriteName.WhiteDisc;
                turn++;
            }
            SetSpriteName(tr, tc, spriteName);
        }
        
        // log追加
        log.Add(new Board(ToGrid()));

        // backgroundリセット
        ShowReversablePoints();
    }

    /// <summary>
    /// Applies the computer's chosen point after a minimum thinking time of 0.6 seconds. A search
    /// that took 0.2 seconds waits 0.4 more, and a longer one does not wait.
    /// </summary>
    IEnumerator MoveByComputer(LatticePoint next)
    {
        // 最低0.6秒考えるようにする
        yield return new WaitForSeconds(Mathf.Max(0, 0.6f - Time.time + startTinkingTime));
        if (Board.IsPass(next))
        {
            // Two consecutive passes end the game, and passes made through Pass count toward the
            // same total.
            continuousNumPass++;

            // ゲームオーバー判定
            if (continuousNumPass == 2)
            {
                IsGameOver = true;
                this.gameOverPanel.ShowResult(GetBattleResult());
            }
        }
        else
        {
            continuousNumPass = 0;
            Reverse(next.r, next.c, ControllablePlayer.color, false);
            audioSource.clip = discMovedClip;
            audioSource.Play();
            latestPoint = tileMatrix[next.r, next.c];
        }
        // Passes are logged as well as moves, so each undo step removes one of either.
        log.Add(new Board(ToGrid()));
        ControllablePlayer.isThinking = false;
        turn++;
        // ShowReversablePoints returns true when the player now to move has no legal square, and
        // in that case the pass is made automatically.
        bool enabledPass = ShowReversablePoints();
        if (enabledPass)
        {
            Pass();
        }
    }

    // Update is called once per frame
    void Update () {
        // ゲーム開始していない
        if (!isGameStarted) return;
        // ゲーム終了
        if (IsGameOver) return;

        // NPCの思考中
        if (ControllablePlayer.isNpc && !ControllablePlayer.isThinking)
        {
            // Setting isThinking first stops Update from launching another search on later frames
            // while this one runs.
            ControllablePlayer.isThinking = true;
            startTinkingTime = Time.time;

            // The grid is read from the sprites here on the main thread, and the background task
            // works only on this copy.
            var grid = ToGrid();
            Debug.Log("Level: " + ControllablePlayer.Level);
            // CPUの処理を別スレッドで動かす
            Loom.RunAsync(() =>
            {
                LatticePoint next = ControllablePlayer.ChoicePosition(grid, turn);
                // メインスレッドに処理
                Loom.QueueOnMainThread(() =>
                {
                    // The result is passed back to the main thread because the coroutine changes
                    // sprites, sound and the log.
                    StartCoroutine(MoveByComputer(next));
                });
            });
        }
	}

    /// <summary>
    /// 指定されたマスのStateを取得する
    /// </summary>
    /// <param name="tr">マスの行数</param>
    /// <param name="tc">マスの列数</param>
    /// <returns>マスの状態</returns>
    public TileType GetTileState(int tr, int tc)
    {
        return ToTileState(GetSpriteName(tr, tc));
    }

    /// <summary>
    /// 指定したマスのSpriteを指定する
    /// </summary>
    /// <param name="tr">マスの行数</param>
    /// <param name="tc">マスの列数</param>
    /// <param name="spriteName">設定するSprite名</param>
    private void SetSpriteName(int tr, int tc, string spriteName)
    {
        GetSprite(tr, tc).spriteName = spriteName;
        // A non-empty square is reset to opaque white, which clears any highlight tint; empty
        // squares keep their tint.
        if (spriteName != ReversiSpriteName.Empty) GetSprite(tr, tc).color = Color.white;
    }

    /// <summary>
    /// 指定したマスのSpriteを取得する
    /// </summary>
    /// <param name="tr">マスの行数</param>
    /// <param name="tc">マスの列数</param>
    /// <returns>Sprite</returns>
    private UISprite GetSprite(int tr, int tc)
    {
        return tileMatrix[tr, tc].transform.GetChild(0).GetComponent<UISprite>();
    }

    /// <summary>
    /// 指定したマスのSpriteStateを取得する
    /// </summary>
    /// <param name="tr">マスの行数</param>
    /// <param name="tc">マスの列数</param>
    /// <returns>Sprite名</returns>
    private string GetSpriteName(int tr, int tc)
    {
        return GetSprite(tr, tc).spriteName;
    }

    private bool IsEmpty(int r, int c)
    {
        return Board.InBoard(r, c) && GetTileState(r, c) == TileType.Empty;
    }

    /// <summary>
    /// Any sprite name other than the two disc names reads as Empty.
    /// </summary>
    private static TileType ToTileState(string spriteName)
    {
        if (spriteName == ReversiSpriteName.BlackDisc) return TileType.Black;
        if (spriteName == ReversiSpriteName.WhiteDisc) return TileType.White;
        return TileType.Empty;
    }

    private string ToTileSpriteName(TileType state)
    {
        switch(state) {
            case TileType.Black:
                return ReversiSpriteName.BlackDisc;
            case TileType.White:
                return ReversiSpriteName.WhiteDisc;
            case TileType.Empty:
                return ReversiSpriteName.Empty;
            default:
                return string.Empty;
        }
    }

    public TileType[,] ToGrid()
    {
        TileType[,] grid = new TileType[Board.size, Board.size];
        for (int r = 0; r < Board.size; r++)
        {
            for (int c = 0; c < Board.size; c++)
            {
                grid[r, c] = GetTileState(r, c);
            }
        }
        return grid;
    }

    /// <summary>
    /// マスをひっくり返す
    /// </summary>
    /// <param name="tr">マスの行数</param>
    /// <param name="tc">マスの列数</param>
    /// <param name="isDryRun">trueの時は、盤を変更しない。ドライラン用</param>
    /// <returns>trueの時は、正しく置ける falseは、正しく置けない</returns>
    public bool Reverse(int tr, int tc, TileType tileState, bool isDryRun = true)
    {
        // Reverse works on a grid copy, and every sprite is then rewritten from it, even on a dry
        // run where the grid is unchanged.
        TileType[,] grid = ToGrid();
        bool success = Board.Reverse(ref grid, tr, tc, tileState, isDryRun);
        for (int i = 0; i < Board.size; i++)
        {
            for (int j = 0; j < Board.size; j++)
            {
                SetSpriteName(i, j, ToTileSpriteName(grid[i, j]));
            }
        }
        return success;
    }
    /// <summary>
    /// 置ける場所のみ背景色を塗る
    /// </summary>
    private bool ShowReversablePoints()
    {
        bool isNothingToPut = true;
        // 置ける場所
        for (int r = 0; r < Board.size; r++) {
            for (int c = 0; c < Board.size; c++) {
                // Each empty square is tested with a dry-run Reverse for the player to move. Legal
                // squares get a faint yellow tint and the other empty squares an almost
                // transparent white.
                if (IsEmpty(r, c) && Reverse(r, c, ControllablePlayer.color))
                {
                    GetSprite(r, c).color = new Color(1, 1, 0, 0.1f);
                    isNothingToPut = false;
                }
                else if (IsEmpty(r, c))
                {
                    GetSprite(r, c).color = new Color(1, 1, 1, 0.01f);
                }
                else
                {
                    GetSprite(r, c).color = Color.white;
                }
            }
        }

        // GameOver判定
        TileType[,] grid = ToGrid();
        // The game ends once every square is filled or one colour has no discs; the IsGameOver
        // check keeps the result from being shown twice.
        if (!IsGameOver && (Board.IsFinished(grid) || Board.IsOneColor(grid)))
        {
            IsGameOver = true;
            gameOverPanel.ShowResult(GetBattleResult());
        }

        // ゲーム画面のコマ数を切り替える
        boardPanel.SetNumBlack(GetNum(ReversiSpriteName.BlackDisc));
        boardPanel.SetNumWhite(GetNum(ReversiSpriteName.WhiteDisc));
        return isNothingToPut;
    }

    /// <summary>
    /// タイルをクリックしたら置く
    /// </summary>
    /// <param name="obj">対象のタイル</param>
    public void OnTargetTileClicked(GameObject obj)
    {
        // NPCの場合は処理しない
        if (ControllablePlayer.isNpc) return;

        int r = obj.GetComponent<Tile>().row, c = obj.GetComponent<Tile>().col;
        // A click takes effect only if the move flips at least one disc; otherwise nothing changes
        // and the turn stays.
        if (Reverse(r, c, ControllablePlayer.color, false))
        {
            audioSource.clip = this.discMovedClip;
            audioSource.Play();
            // turn advances before ShowReversablePoints, so the highlights are worked out for the
            // opponent.
            log.Add(new Board(ToGrid()));
            turn++;
            ShowReversablePoints();
            latestPoint = tileMatrix[r, c];
            continuousNumPass = 0;
        }
    }

    private int GetNum(String color)
    {
        int num = 0;
        for (int r = 0; r < Board.size; r++)
        {
            for (int c = 0; c < Board.size; c++)
            {
                if (GetSpriteName(r, c) == color)
                {
                    num++;
                }
            }
        }
        return num;
    }

    private BattleResultType GetBattleResult()
    {
        int score = 0;
        // Human discs count as positive and computer discs as negative: with the human on 40 and
        // the computer on 24, the score is 16 and the result is Win.
        score += (sentePlayer.isNpc ? -1 : 1) * GetNum(ToTileSpriteName(sentePlayer.color));
        score += (gotePlayer.isNpc ? -1 : 1) * GetNum(ToTileSpriteName(gotePlayer.color));
        if (score < 0) return BattleResultType.Lose;
        if (score == 0) return BattleResultType.Draw;
        return BattleResultType.Win;
    }

    /// <summary>
    /// ターンパスの処理
    /// </summary>
    private void Pass()
    {
        // A pass is logged like a move so that Undo can step back over it.
        log.Add(new Board(ToGrid()));
        continuousNumPass++;
        // 両方が置けないときはゲーム終了
        if (continuousNumPass == 2)
        {
            IsGameOver = true;

            // 回数からゲームオーバーの結果判定
            this.gameOverPanel.ShowResult(GetBattleResult());
        }
            
        turn++;
        ShowReversablePoints();
    }

    /// <summary>
    /// 一手戻る
    /// </summary>
    public void Undo()
    {
        // The first log entry, the starting position, is never removed, so undo stops there.
        if (log.Count > 1)
        {
            log.RemoveAt(log.Count - 1);
            Board board = log[log.Count - 1];
            for (int r = 0; r < Board.size; r++)
            {
                for (int c = 0; c < Board.size; c++)
                {
                    SetSpriteName(r, c, ToTileSpriteName(board.grid[r, c]));
                }
            }
            // turn goes down along with the board so that the player to move matches the restored
            // position.
            turn--;
            ShowReversablePoints();
        }
    }

    /// <summary>
    /// ゲームをやり直す
    /// </summary>
    private void RestartButtonClicked()
    {
        StartCoroutine(ProcessRestart());
    }

    IEnumerator ProcessRestart()
    {
        // LoomのDontDestroyOnLoadを書きかえる
        GameObject loom = GameObject.Find("Loom");
        if (loom != null)
        {
            Debug.Log("Loom must not be destroyed");
            // Marking the Loom object DontDestroyOnLoad keeps it alive through the scene reload.
            DontDestroyOnLoad(loom);
        }
        yield return new WaitForSeconds(0.5f);
        Debug.Log("Restart");
        // Reloading the practice scene rebuilds all of this controller's state through Start.
        Application.LoadLevel(Apps.Scene.Practice);
    }

    private void StartButtonClicked()
    {
        this.isGameStarted = true;

        // Choosing Black makes the human the first player and the computer the second; choosing
        // White reverses this.
        bool senteIsSelf = Apps.Config.SelectedTeban == TileType.Black;

        // プレイヤー情報を上書き
        sentePlayer.isNpc = !senteIsSelf;
        gotePlayer.isNpc = senteIsSelf;
        sentePlayer.Level = Apps.Config.SelectedComLevel;
        gotePlayer.Level = Apps.Config.SelectedComLevel;

        // プレイヤー情報を表示
        this.boardPanel.SetUp(sentePlayer.Id, gotePlayer.Id, sentePlayer.Rating, gotePlayer.Rating);
    }

    private void UndoButtonClicked()
    {
        // NPCの回には戻せない
        if (ControllablePlayer.isNpc) return;

        // 戻る
        continuousNumPass = 0;
        // Two undo steps take back the computer's reply and the player's own move, so it is the
        // player's turn again.
        Undo();
        Undo();
    }

    private void PassButtonClicked()
    {
        // NPCの回にはパスできない
        if (ControllablePlayer.isNpc) return;

        Pass();
    }

    private float GetSenteWinScore()
    {
        // Scores from the first player's side: 1 for more discs than the second player, 0.5 for a
        // tie and 0 for fewer.
        int score = GetNum(ToTileSpriteName(sentePlayer.color)) - GetNum(ToTileSpriteName(gotePlayer.color));
        if (score < 0) return 0;
        if (score == 0) return 0.5f;
        return 1;
    }
}
