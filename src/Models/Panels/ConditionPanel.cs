/*
 * Lets the player choose the computer level and which colour they play. The clicked button's
 * object name is mapped to a ComLevel or TileType, stored in the Level or Teban property and in
 * PlayerPrefs, and shown by recolouring the buttons in the matching tag group. On start the
 * selection is restored from Apps.Config, so the panel opens showing the saved choice.
 */
using UnityEngine;

namespace Models.Panels
{
    /// <summary>
    /// ゲーム条件パネル
    /// </summary>
    public class ConditionPanel : MonoBehaviour
    {
        // レベル1 ボタン名
        public static string level1ButtonName = "Level1Button";
        // レベル2 ボタン名
        public static string level2ButtonName = "Level2Button";
        // レベル3 ボタン名
        public static string level3ButtonName = "Level3Button";
        // 黒の手番ボタン名
        public static string tebanBlackButtonName = "BlackButton";
        // 白の手番ボタン名
        public static string tebanWhiteButtonName = "WhiteButton";

        /// <summary>
        /// 選択しているコンピュータのレベル
        /// </summary>
        public ComLevel Level { get; private set; }
        /// <summary>
        /// プレイヤー側の手番
        /// </summary>
        public TileType Teban { get; private set; }

        // Use this for initialization
        void Start()
        {
            // Turning the stored values back into button names and passing them through the click
            // paths sets Level and Teban and saves them again before any click.
            CheckLevelButton(ToLevelButtonName(Apps.Config.SelectedComLevel));
            CheckTebanButton(ToTebanButtonName(Apps.Config.SelectedTeban));
        }

        /// <summary>
        /// ボタンの選択状態を切り替える(見た目に影響を与える)
        /// </summary>
        ///<param name="gameObjectName">設定するボタンのGameObject名</param>
        ///<param name="tagName">ボタンのタグ名</param>
        private void CheckButton(string gameObjectName, string tagName)
        {
            // タグからボタン一覧を取得
            GameObject[] objects = GameObject.FindGameObjectsWithTag(tagName);

            // ボタン一覧から対象のGameObject名からボタンを探し出し設定
            foreach (GameObject obj in objects)
            {
                if (obj.name == gameObjectName)
                {
                    // The selected button's first child sprite is drawn white and every other
                    // button with the same tag grey, so the visual state depends on that child
                    // order.
                    obj.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
                }
                else
                {
                    obj.transform.GetChild(0).GetComponent<UISprite>().color = Color.grey;
                }
            }
        }

        private string ToLevelButtonName(ComLevel level)
        {
            if (level == ComLevel.Level1) return level1ButtonName;
            else if (level == ComLevel.Level2) return level2ButtonName;
            // Any level other than Level1 or Level2 falls through to the Level3 button name.
            return level3ButtonName;
        }

        private string ToTebanButtonName(TileType color)
        {
            return color == TileType.Black ? tebanBlackButtonName : tebanWhiteButtonName;
        }

        /// <summary>
        /// ボタンをチェックオンにする
        /// </summary>
        /// <param name="gameObjectName">ボタンのGameObject名</param>
        private void CheckLevelButton(string gameObjectName)
        {
            // An unknown name selects Level3. The choice is saved as the enum's name string.
            if (gameObjectName == level1ButtonName) Level = ComLevel.Level1;
            else if (gameObjectName == level2ButtonName) Level = ComLevel.Level2;
            else Level = ComLevel.Level3;
            PlayerPrefs.SetString(PlayerPrefKeys.ConditionCpuLevel, Level.ToString());
            CheckButton(gameObjectName, Apps.Tag.ConditionLevelButton);
        }

        /// <summary>
        /// ボタンをチェックオンにする
        /// </summary>
        /// <param name="gameObjectName">ボタンのGameObject名</param>
        private void CheckTebanButton(string gameObjectName)
        {
            // Any name other than the black button name selects White.
            Teban = gameObjectName == tebanBlackButtonName ? TileType.Black : TileType.White;
            PlayerPrefs.SetString(PlayerPrefKeys.ConditionPlayerTeban, Teban.ToString());
            var objects = GameObject.FindGameObjectsWithTag(Apps.Tag.ConditionTebanEdge);
            foreach (var obj in objects)
            {
                var color = obj.GetComponent<UISprite>().color;
                // Only the edge sprite whose parent button has the chosen name becomes opaque; the
                // others keep their colour but get alpha 0, which hides them.
                color.a = obj.transform.parent.name == gameObjectName ? 1 : 0;
                obj.GetComponent<UISprite>().color = color;
            }
        }

        /// <summary>
        /// レベル設定ボタンをクリックしたときの共通処理
        /// </summary>
        /// <param name="target">クリックされたボタン</param>
        private void LevelButtonClicked(GameObject target)
        {
            CheckLevelButton(target.name);
        }

        /// <summary>
        /// 先攻後攻設定ボタンをクリックしたときの共通処理
        /// </summary>
        /// <param name="target">クリックされたボタン</param>
        private void TebanButtonClicked(GameObject target)
        {
            CheckTebanButton(target.name);
        }

    }
}
