using UnityEngine;

namespace Models.Strategies
{
    /// <summary>
    /// ネガマックス法のストラテジ
    /// </summary>
    public class NegaMaxStrategy : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
