// Stand-in for Unity's SerializeField (the engine is not here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Marks a field that a scene sets.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }
}
