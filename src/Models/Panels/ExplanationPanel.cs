/*
 * Hides the explanation panel by deactivating its own object when the close handler runs.
 */
using UnityEngine;

namespace Models.Panels
{
    /// <summary>
    /// リバーシ説明画面パネル
    /// </summary>
    public class ExplanationPanel : MonoBehaviour
    {
        /// <summary>
        /// 閉じるボタンを押した時の処理
        /// </summary>
        private void CloseButtonClicked()
        {
            this.gameObject.SetActive(false);
        }
    }
}
