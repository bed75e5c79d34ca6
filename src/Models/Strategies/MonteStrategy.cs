/*
 * Declares a Monte Carlo strategy class with an empty Simulate method.
 */
using UnityEngine;

namespace Models.Strategies
{
    /// <summary>
    /// モンテカルロ法のストラテジ
    /// </summary>
    public class MonteStrategy
    {
        void Simulate()
        {

        }
    }
}
