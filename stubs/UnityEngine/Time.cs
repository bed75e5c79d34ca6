// Stand-in for Unity's Time (the engine is not here): set by Engine.Step from the clock.
namespace UnityEngine
{
    /// <summary>
    /// Seconds since the start, and since the last frame.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }
}
