using UnityEngine;

/// <summary>
/// 画面下部パネル
/// </summary>
public class FooterPanel : MonoBehaviour {

    /// <summary>
    /// 待ったボタン
    /// </summary>
    public GameObject UndoButton;
    /// <summary>
    /// 再スタートボタン
    /// </summary>
    public GameObject RestartButton;
}
