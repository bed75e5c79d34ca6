/*
 * Computes Elo expected scores and updated ratings with a fixed K of 32.
 */
using UnityEngine;

namespace Statistics
{
    public class EloRating : MonoBehaviour
    {
        public static float K = 32;

        /// <summary>
        /// 勝率
        /// </summary>
        /// <param name="ownRating"></param>
        /// <param name="opponentRating"></param>
        /// <returns></returns>
        static float Prob(float ownRating, float opponentRating)
        {
            // Expected score of own against opponent: equal ratings give 0.5, and an opponent 400
            // points higher gives 1 / (1 + 10) ≈ 0.09.
            return 1f / (1f + Mathf.Pow(10f, (opponentRating - ownRating) / 400));
        }

        /// <summary>
        /// レート更新
        /// </summary>
        /// <param name="ownRating"></param>
        /// <param name="opponentRating"></param>
        /// <param name="score"></param>
        /// <returns></returns>
        public static int GetNewRating(int ownRating, int opponentRating, float score)
        {
            var e = Prob(ownRating, opponentRating);
            // For example, 1200 beating 1200 with score 1 gives 1200 + 32 × 0.5 = 1216; the int
            // cast drops any fraction.
            return (int)(ownRating + K * (score - e));
        }
        private static int GetNewRating(float s, float e, int rating)
        {
            return (int)(rating + K * (s - e));
        }
    }
}
