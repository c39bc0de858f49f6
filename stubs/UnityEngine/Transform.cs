// Stand-in for Unity's engine (UnityEngine): Transform. A plain hierarchy: the world position is the
// parent's position plus the local one (rotation and scale are kept but do not compose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>Setting the parent keeps the world position, as Unity does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                bool wasActive = gameObject.activeInHierarchy;
                SetParentLocal(value);
                position = world;
                if (gameObject.live && wasActive != gameObject.activeInHierarchy)
                {
                    if (wasActive) Engine.Deactivate(gameObject);
                    else Engine.Activate(gameObject);
                }
            }
        }

        internal void SetParentLocal(Transform value)
        {
            if (_parent != null) _parent.children.Remove(this);
            _parent = value;
            if (value != null) value.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform found = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part) { found = child; break; }
                }
                if (found == null) return null;
                current = found;
            }
            return current;
        }

        /// <summary>Unity's old name for Find.</summary>
        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public void Translate(Vector3 translation)
        {
            localPosition = localPosition + translation;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
