// Stand-in for Unity's Component (the engine is not here): a part attached to a GameObject.
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A part of a GameObject. The engine calls its Start, Update and OnGUI messages by name.
    /// </summary>
    public class Component
    {
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Calls the method of that name, private ones too, as the engine does; a method with one
        /// parameter gets value. Returns false when there is no such method.
        /// </summary>
        internal bool Send(string methodName, object value)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return false;
            }
            var args = method.GetParameters().Length == 0 ? null : new object[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }
    }
}
