using UnityEngine;

namespace Models.Strategies
{
    /// <summary>
    /// ランダムのストラテジ
    /// </summary>
    public class RandomStrategy : MonoBehaviour
    {
    }
}
