// Stand-in for the Unity engine's Transform: position = parent's position + localPosition; scale composes for
// lossyScale; rotation is stored as given (not composed with the parent's); parent and children.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, local scale and rotation with a parent link and child list; SetParent
    /// rejects cycles and moves the transform between the parents' child lists.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Quaternion _rotation = Quaternion.identity;

        public bool hasChanged;

        protected Transform()
        {
        }

        internal virtual void CopyLocalFrom(Transform other)
        {
            _localPosition = other._localPosition;
            _localScale = other._localScale;
            _rotation = other._rotation;
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set
            {
                _localPosition = value;
                hasChanged = true;
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set
            {
                _localScale = value;
                hasChanged = true;
            }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Quaternion rotation
        {
            get { return _rotation; }
            set
            {
                _rotation = value.IsZero ? Quaternion.identity : value;
                hasChanged = true;
            }
        }

        public Vector3 eulerAngles
        {
            get { return _rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 up { get { return _rotation * Vector3.up; } }
        public Vector3 right { get { return _rotation * Vector3.right; } }
        public Vector3 forward { get { return _rotation * Vector3.forward; } }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    throw new InvalidOperationException("Cannot parent a transform under itself");
                }
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
            }
            // Only the world position is restored here, while localScale and rotation stay as they
            // were; Unity's SetParent with worldPositionStays also keeps world rotation and scale
            // by changing the local values.
            if (worldPositionStays)
            {
                position = world;
            }
            hasChanged = true;
            if (wasActive != gameObject.activeInHierarchy)
            {
                Engine.RefreshHierarchy(gameObject);
            }
        }

    }
}
