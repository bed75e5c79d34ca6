// Stand-in for Unity's WaitForSeconds (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// Yielded by a coroutine to sleep for the given seconds of Time.time.
    /// </summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;
        internal float until;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
