// Stand-in for Unity's Random (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// Random numbers.
    /// </summary>
    public static class Random
    {
        /// <summary>
        /// An int from min to max, max left out.
        /// </summary>
        public static int Range(int min, int max)
        {
            return System.Random.Shared.Next(min, max);
        }
    }
}
