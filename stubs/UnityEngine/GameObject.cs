// Stand-in for the Unity engine's GameObject: a named, taggable, activatable holder of components with a Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;

        /// <summary>
        /// Any string is accepted here, while Unity's tag setter throws for a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// This is a plain field with no range check, while Unity accepts only layers 0 to 31 and
        /// logs an error for other values.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, typeof(Transform));
        }

        public GameObject(string name, params Type[] components)
        {
            Init(name, typeof(Transform));
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // For Instantiate: a new object whose Transform has the original's type (Transform or RectTransform).
        private GameObject(string name, Type transformType, bool unused)
        {
            Init(name, transformType);
        }

        internal static GameObject CreateWithTransform(string name, Type transformType)
        {
            return new GameObject(name, transformType, false);
        }

        private void Init(string name, Type transformType)
        {
            this.name = name;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t._gameObject = this;
            _transform = t;
            _components.Add(t);
            Engine.Register(this);
        }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || _destroyed)
                {
                    return false;
                }
                Transform p = _transform._parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            _activeSelf = value;
            if (before != activeInHierarchy)
            {
                Engine.RefreshHierarchy(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds a component (and first the components its [RequireComponent] names); Awake/OnEnable as the engine does.</summary>
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return ReplaceTransform(componentType);
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            _components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        // AddComponent<RectTransform>() swaps the Transform for a RectTransform, keeping parent, children and position.
        private Component ReplaceTransform(Type transformType)
        {
            if (transformType.IsInstanceOfType(_transform))
            {
                return _transform;
            }
            Transform old = _transform;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t._gameObject = this;
            t.CopyLocalFrom(old);
            t._parent = old._parent;
            if (old._parent != null)
            {
                int index = old._parent._children.IndexOf(old);
                old._parent._children[index] = t;
            }
            foreach (Transform child in old._children)
            {
                child._parent = t;
                t._children.Add(child);
            }
            old._children.Clear();
            old._parent = null;
            _components[_components.IndexOf(old)] = t;
            old._destroyed = true;
            _transform = t;
            return t;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<Component> found = new List<Component>();
            CollectInChildren(typeof(T), includeInactive, found, false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)(object)found[i];
            }
            return result;
        }

        // Depth first, self first; inactive objects only with includeInactive.
        internal void CollectInChildren(Type type, bool includeInactive, List<Component> found, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed)
                {
                    found.Add(c);
                    if (firstOnly)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in _transform._children)
            {
                child.gameObject.CollectInChildren(type, includeInactive, found, firstOnly);
                if (firstOnly && found.Count > 0)
                {
                    return;
                }
            }
        }

    }
}
