// Stand-in for the Unity engine's Instantiate copy (not a Unity type): a deep copy of a GameObject hierarchy.
// New component instances (field initialisers run); public and [SerializeField] fields copied (for the stand-ins'
// own components every field not marked [NonSerialized]); lists, arrays and [Serializable] classes copied as new
// containers; references to objects inside the copied hierarchy (and delegates aimed at them) point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int kMaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceRoot = sourceComponent.gameObject;
            }
            if (sourceRoot == null)
            {
                // Plain assets (materials, sprites...): a shallow copy.
                Object copy = (Object)CloneMemberwise(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> newComponents = new List<Component>();
            GameObject root = CreateObjects(sourceRoot, map, newComponents);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }

            root.name = sourceRoot.name + "(Clone)";
            Transform rootTransform = root._transform;
            if (parent != null)
            {
                rootTransform._parent = parent;
                parent._children.Add(rootTransform);
            }
            if (placed)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }
            else if (parent == null)
            {
                rootTransform.position = sourceRoot._transform.position;
            }

            foreach (Component c in newComponents)
            {
                Engine.ComponentAdded(c);
            }
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        private static GameObject CreateObjects(GameObject source, Dictionary<Object, Object> map, List<Component> newComponents)
        {
            GameObject copy = GameObject.CreateWithTransform(source.name, source._transform.GetType());
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.hideFlags = source.hideFlags;
            copy._activeSelf = source._activeSelf;
            copy._transform.CopyLocalFrom(source._transform);
            copy._transform.hasChanged = source._transform.hasChanged;
            map[source] = copy;
            map[source._transform] = copy._transform;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc._gameObject = copy;
                copy._components.Add(nc);
                newComponents.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source._transform._children)
            {
                GameObject childCopy = CreateObjects(child.gameObject, map, newComponents);
                childCopy._transform._parent = copy._transform;
                copy._transform._children.Add(childCopy._transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Behaviour b = from as Behaviour;
            if (b != null)
            {
                ((Behaviour)to).SetEnabledSilently(b.enabled);
            }
            to.hideFlags = from.hideFlags;
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                CopyDeclaredFields(t, from, to, map, 0);
            }
        }

        private static void CopyDeclaredFields(Type t, object from, object to, Dictionary<Object, Object> map, int depth)
        {
            bool stubType = t.Assembly == typeof(Cloner).Assembly || t.Namespace != null && t.Namespace.StartsWith("Spine");
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !stubType)
                {
                    continue;
                }
                if (!stubType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                {
                    continue;
                }
                object value = f.GetValue(from);
                bool keep;
                object copied = CopyValue(value, f.FieldType, map, depth, out keep);
                if (!keep)
                {
                    f.SetValue(to, copied);
                }
            }
        }

        // keep = true: leave the new instance's own (initialiser) value, as the engine does for what it cannot copy.
        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out bool keep)
        {
            keep = false;
            // A null list, array or [Serializable] class field stays null in the clone here,
            // whereas Unity's serializer gives the clone an empty container or a new instance
            // instead.
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            // Unity does not serialize delegates, so there a clone keeps its own initialiser value
            // for such a field rather than getting a copy.
            Delegate d = value as Delegate;
            if (d != null)
            {
                return RetargetDelegate(d, map);
            }
            if (depth >= kMaxDepth)
            {
                keep = true;
                return null;
            }
            if (type.IsValueType)
            {
                return value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    bool k;
                    copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map, depth + 1, out k), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    bool k;
                    list.Add(CopyValue(item, type.GetGenericArguments()[0], map, depth + 1, out k));
                }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType)
            {
                // The copy takes the value's runtime type, whereas Unity, without
                // [SerializeReference], rebuilds such a field as its declared type and drops a
                // subclass's extra fields.
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    CopyDeclaredFields(t, value, copy, map, depth + 1);
                }
                return copy;
            }
            keep = true;
            return null;
        }

        private static Delegate RetargetDelegate(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Delegate part = single;
                Object target = single.Target as Object;
                Object mapped;
                if (target != null && map.TryGetValue(target, out mapped))
                {
                    part = Delegate.CreateDelegate(single.GetType(), mapped, single.Method);
                }
                result = Delegate.Combine(result, part);
            }
            return result;
        }

        private static object CloneMemberwise(object o)
        {
            MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            Object copy = (Object)memberwise.Invoke(o, null);
            return copy;
        }
    }
}
