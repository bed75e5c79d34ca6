// Stand-in for Unity's AudioClip (the engine is not here): an empty clip.
namespace UnityEngine
{
    /// <summary>
    /// A sound.
    /// </summary>
    public class AudioClip
    {
    }
}
