// Stand-in for Unity's Transform (the engine is not here): position, scale and parent.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Where a GameObject is, and its place among its parent's children.
    /// </summary>
    public class Transform
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public GameObject gameObject { get; private set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public string name
        {
            get { return gameObject.name; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }
}
