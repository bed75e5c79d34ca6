using UnityEngine;

namespace Models.Panels
{
    /// <summary>
    /// リバーシ盤パネル
    /// </summary>
    public class BoardPanel : MonoBehaviour
    {
        /// <summary>
        /// 盤面の黒の石数表示ラベル
        /// </summary>
        public UILabel numBlackLabel;
        /// <summary>
        /// 盤面の白の石数表示ラベル
        /// </summary>
        public UILabel numWhiteLabel;
        /// <summary>
        /// 先攻時のプレイヤー表示ラベル
        /// </summary>
        public UILabel sentePlayerLabel;
        /// <summary>
        /// 後攻時のプレイヤー表示ラベル
        /// </summary>
        public UILabel gotePlayerLabel;
        
        /// <summary>
        /// 先攻後攻ラベルのセットアップ
        /// </summary>
        /// <param name="sentePlayerName">先攻プレイヤーの名前</param>
        /// <param name="gotePlayerName">後攻プレイヤーの名前</param>
        /// <param name="sentePlayerRating">先攻プレイヤーのレーティング値</param>
        /// <param name="gotePlayerRating">後攻プレイヤーのレーティング値</param>
        public void SetUp(
            string sentePlayerName, string gotePlayerName,
            int sentePlayerRating, int gotePlayerRating
        )
        {
            this.sentePlayerLabel.text =
                sentePlayerName + "(" + sentePlayerRating.ToString() + ")";
            this.gotePlayerLabel.text =
                gotePlayerName + "(" + gotePlayerRating.ToString() + ")";
        }

        /// <summary>
        /// 盤面の黒の石の数のセットアップ
        /// </summary>
        /// <param name="num">石の数</param>
        public void SetNumBlack(int num)
        {
            this.numBlackLabel.text = num.ToString();
        }

        /// <summary>
        /// 盤面の白の石の数のセットアップ
        /// </summary>
        /// <param name="num">石の数</param>
        public void SetNumWhite(int num)
        {
            this.numWhiteLabel.text = num.ToString();
        }
    }
}
