// Stand-in for Unity's Screen (the engine is not here): a fixed 1280 x 720 screen.
namespace UnityEngine
{
    /// <summary>
    /// The size of the screen in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }
}
