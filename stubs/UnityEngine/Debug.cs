// Stand-in for Unity's Debug (the engine is not here): logs to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// The log.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
