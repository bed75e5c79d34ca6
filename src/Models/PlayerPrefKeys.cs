namespace Models
{
    /// <summary>
    /// PlayerPrefsのキー
    /// </summary>
    public class PlayerPrefKeys
    {
        /// <summary>
        /// 選択したコンピュータのレベル (ComLevelの名前)
        /// </summary>
        public static string ConditionCpuLevel = "ConditionCpuLevel";
        /// <summary>
        /// プレイヤーの手番 (TileTypeの名前)
        /// </summary>
        public static string ConditionPlayerTeban = "ConditionPlayerTeban";

        /// <summary>
        /// プレイヤーごとのレーティングのキー
        /// </summary>
        /// <param name="id">プレイヤーのId</param>
        public static string GetPlayerRatingKey(string id)
        {
            return "PlayerRating." + id;
        }

        /// <summary>
        /// プレイヤーごとの対局前レーティングのキー
        /// </summary>
        /// <param name="id">プレイヤーのId</param>
        public static string GetBeforePlayerRatingKey(string id)
        {
            return "BeforePlayerRating." + id;
        }
    }
}
