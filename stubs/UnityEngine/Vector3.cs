// Stand-in for Unity's Vector3 (the engine is not here).
namespace UnityEngine
{
    /// <summary>
    /// A position or scale.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
