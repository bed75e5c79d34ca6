/*
 * Shows the end-of-game panel. ShowResult activates the panel's own object and copies the ratings
 * from before and after the game out of PlayerScore into two labels. It then shows the win, draw
 * or lose label that matches the result type.
 */
using UnityEngine;
using Models;

/// <summary>
/// ゲームオーバー時のパネル
/// </summary>
public class GameOverPanel : MonoBehaviour {

    /// <summary>
    /// 対局前のレーティング
    /// </summary>
    public UILabel beforeRatingLabel;
    /// <summary>
    /// 対局後のレーティング
    /// </summary>
	public UILabel afterRatingLabel;
    /// <summary>
    /// 勝利時のラベル
    /// </summary>
	public UILabel winLabel;
    /// <summary>
    /// 引き分け時のラベル
    /// </summary>
	public UILabel drawLabel;
    /// <summary>
    /// 敗北時のラベル
    /// </summary>
	public UILabel loseLabel;

    /// <summary>
    /// ゲームオーバー時の様々な設定を行う
    /// </summary>
    /// <param name="type">ゲームオーバー結果タイプ</param>
	public void ShowResult(BattleResultType type)
	{
        // マスクを表示する
        this.gameObject.SetActive(true);

        // レートを更新する
        beforeRatingLabel.text = PlayerScore.BeforeRating.ToString();
        afterRatingLabel.text = PlayerScore.Rating.ToString();

        // すべてを初期化する
        winLabel.gameObject.SetActive(false);
        // All three labels are hidden first so that a label left visible by an earlier result
        // never sits next to the new one. A type not matched below leaves all three hidden.
        drawLabel.gameObject.SetActive(false);
        loseLabel.gameObject.SetActive(false);

        // タイプによって勝利判定文字を表示する
        switch (type)
        {
            case BattleResultType.Win:
                Debug.Log("WIN");
                winLabel.gameObject.SetActive(true);
                break;
            case BattleResultType.Draw:
                Debug.Log("DRAW");
                drawLabel.gameObject.SetActive(true);
                break;
            case BattleResultType.Lose:
                Debug.Log("LOSE");
                loseLabel.gameObject.SetActive(true);
                break;
        }
	}
}
