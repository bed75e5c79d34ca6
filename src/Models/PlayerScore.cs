/*
 * Stores the human player's rating and previous rating in PlayerPrefs under the fixed id "You",
 * and offers rating lookup and update by id for any player. Setting a rating first saves the
 * current value under the before-rating key.
 */
using UnityEngine;

namespace Models
{
    /// <summary>
    /// Player情報をシリアル化する
    /// </summary>
    public class PlayerScore : MonoBehaviour
    {
        /// <summary>
        /// Returned when no rating has been stored for an id.
        /// </summary>
        public static int DefaultRating = 1200;
        /// <summary>
        /// プレイヤーの名前
        /// </summary>
        /// <returns></returns>
        public static string Id
        {
            get
            {
                return "You";
            }
        }

        public static int BeforeRating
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
        public static int Rating
        {
            get
            {
                return PlayerPrefs.GetInt(PlayerPrefKeys.GetPlayerRatingKey(Id), PlayerScore.DefaultRating);
            }
            set
            {
                BeforeRating = Rating;
                PlayerPrefs.SetInt(PlayerPrefKeys.GetPlayerRatingKey(Id), value);
            }
        }

        public static bool HasRating(string id)
        {
            return PlayerPrefs.HasKey(PlayerPrefKeys.GetPlayerRatingKey(id));
        }

        public static int GetRating(string id)
        {
            return PlayerPrefs.GetInt(PlayerPrefKeys.GetPlayerRatingKey(id), DefaultRating);
        }
        public static void SetRating(string id, int value)
        {
            // Copies the current rating, or DefaultRating if none is stored, to the before key,
            // and only then writes the new value.
            PlayerPrefs.SetInt(PlayerPrefKeys.GetBeforePlayerRatingKey(id), GetRating(id));
            PlayerPrefs.SetInt(PlayerPrefKeys.GetPlayerRatingKey(id), value);
        }
    }
}
