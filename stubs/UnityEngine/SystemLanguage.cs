// Stand-in for Unity's SystemLanguage (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// The language of the system.
    /// </summary>
    public enum SystemLanguage
    {
        English,
        Japanese
    }
}
