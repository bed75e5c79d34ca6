// Stand-in for Unity's GUILayout (the engine is not here): nothing is drawn and nothing is clicked.
namespace UnityEngine
{
    /// <summary>
    /// Immediate-mode GUI.
    /// </summary>
    public static class GUILayout
    {
        public static bool Button(string text)
        {
            return false;
        }
    }
}
