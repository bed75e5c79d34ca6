// Stand-in for Unity's AudioSource (the engine is not here): there is no sound device.
namespace UnityEngine
{
    /// <summary>
    /// Plays a clip; here it plays nothing.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play()
        {
        }
    }
}
