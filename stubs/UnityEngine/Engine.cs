// Stand-in for the Unity engine's player loop (not a Unity type): object registry, messages by reflection,
// one fixed-step frame at a time, coroutines and pending destroys. Used by GameScene, the host and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum WaitKind
        {
            None,
            NextFrame,
            Seconds,
            EndOfFrame,
            FixedUpdate,
            Coroutine
        }

        private struct MessageTarget
        {
            public MethodInfo method;
            public bool takesArgument;
        }

        private struct PendingDestroy
        {
            public Object target;
            public double time;
        }

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<Component> _scripts = new List<Component>();
        private static readonly List<Component> _deferred = new List<Component>();
        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static readonly List<PendingDestroy> _pendingDestroys = new List<PendingDestroy>();
        private static readonly Dictionary<(Type, string, Type), MessageTarget> _messageCache = new Dictionary<(Type, string, Type), MessageTarget>();
        private static bool _loading;
        private static double _time;
        private static double _fixedAccumulator;

        /// <summary>Exceptions thrown by messages and coroutines (logged and swallowed, as the engine does), oldest first.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs build with Awake/OnEnable deferred, then wakes every added component on an active object in order.</summary>
        public static void Load(Action build)
        {
            bool wasLoading = _loading;
            _loading = true;
            try
            {
                build();
            }
            finally
            {
                _loading = wasLoading;
            }
            Application.isPlaying = true;
            if (_loading)
            {
                return;
            }
            List<Component> deferred = new List<Component>(_deferred);
            _deferred.Clear();
            foreach (Component c in deferred)
            {
                if (!c._destroyed)
                {
                    Refresh(c);
                }
            }
        }

        /// <summary>One frame of 0.02 s (scaled by Time.timeScale).</summary>
        public static void Step()
        {
            Application.isPlaying = true;
            Time.frameCount++;
            // Each frame advances game time by exactly one fixed step times Time.timeScale, unlike
            // Unity, where deltaTime follows real elapsed time. With a fixed step of 0.02,
            // timeScale 1 gives one FixedUpdate per frame. At 2, the accumulator gets 0.04 and
            // FixedUpdate runs twice. At 0.5, it gets 0.01 and FixedUpdate runs every other frame.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            _time += Time.deltaTime;
            Time.time = (float)_time;
            Input.NewFrame();
            RunStarts();
            _fixedAccumulator += Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && _fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Resume(WaitKind.FixedUpdate);
            }
            RunStarts();
            CallAll("Update");
            Resume(WaitKind.NextFrame);
            CallAll("LateUpdate");
            Resume(WaitKind.EndOfFrame);
            ProcessDestroys();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Sends OnApplicationQuit to every live script, then saves PlayerPrefs (the engine saves them on quit).</summary>
        public static void Quit()
        {
            foreach (Component c in _scripts.ToArray())
            {
                if (!c._destroyed && c._awoken)
                {
                    SendMessage(c, "OnApplicationQuit");
                }
            }
            // Unlike Unity, quitting here destroys nothing and sends no OnDisable or OnDestroy;
            // awoken scripts only get OnApplicationQuit before the save.
            PlayerPrefs.Save();
        }

        /// <summary>Destroys every object and clears the loop, Time, Input, physics contacts and the PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        mb._coroutines.Clear();
                    }
                }
                go._destroyed = true;
            }
            foreach (Coroutine co in _running)
            {
                co._done = true;
            }
            _objects.Clear();
            _scripts.Clear();
            _deferred.Clear();
            _running.Clear();
            _pendingDestroys.Clear();
            Exceptions.Clear();
            _loading = false;
            _time = 0;
            _fixedAccumulator = 0;
            Time.ResetTime();
            Input.Reset();
            Physics2D.Reset();
            PlayerPrefs.ResetCache();
            Application.isPlaying = false;
        }

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour)
            {
                _scripts.Add(c);
            }
            if (_loading)
            {
                _deferred.Add(c);
            }
            else
            {
                Refresh(c);
            }
        }

        // Brings a component's Awake/OnEnable/OnDisable state in line with its object and enabled flag.
        internal static void Refresh(Component c)
        {
            if (c._destroyed || (_loading && !c._awoken))
            {
                return;
            }
            bool active = c._gameObject.activeInHierarchy;
            if (active && !c._awoken)
            {
                c._awoken = true;
                SendMessage(c, "Awake");
                if (c._destroyed)
                {
                    return;
                }
                active = c._gameObject.activeInHierarchy;
            }
            if (!c._awoken)
            {
                return;
            }
            Behaviour b = c as Behaviour;
            bool shouldBeEnabled = active && (b == null || b.enabled);
            if (shouldBeEnabled && !c._enabledState)
            {
                c._enabledState = true;
                SendMessage(c, "OnEnable");
            }
            else if (!shouldBeEnabled && c._enabledState)
            {
                c._enabledState = false;
                SendMessage(c, "OnDisable");
            }
            if (!c._gameObject.activeInHierarchy)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            foreach (Component c in go._components.ToArray())
            {
                Refresh(c);
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        /// <summary>Every live object of the type on active GameObjects (GameObjects themselves for typeof(GameObject)).</summary>
        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in _objects.ToArray())
            {
                if (go._destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (!c._destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (Component c in _scripts.ToArray())
                {
                    if (!c._started && c._enabledState && !c._destroyed)
                    {
                        c._started = true;
                        any = true;
                        SendMessage(c, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void CallAll(string message)
        {
            foreach (Component c in _scripts.ToArray())
            {
                if (c._started && c._enabledState && !c._destroyed)
                {
                    SendMessage(c, message);
                }
            }
        }

        /// <summary>Calls the most derived declaration of the named method (any visibility) if the object's class has one.</summary>
        internal static bool SendMessage(Object target, string message, object argument = null)
        {
            MessageTarget m = FindMessage(target.GetType(), message, argument == null ? null : argument.GetType());
            if (m.method == null)
            {
                return false;
            }
            try
            {
                m.method.Invoke(target, m.takesArgument ? new object[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            return true;
        }

        private static MessageTarget FindMessage(Type type, string message, Type argumentType)
        {
            (Type, string, Type) key = (type, message, argumentType);
            MessageTarget found;
            if (_messageCache.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo withArgument = null;
                MethodInfo without = null;
                foreach (MethodInfo mi in t.GetMethods(flags))
                {
                    if (mi.Name != message || mi.IsGenericMethod)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = mi.GetParameters();
                    if (ps.Length == 0)
                    {
                        without = mi;
                    }
                    else if (ps.Length == 1 && argumentType != null && ps[0].ParameterType.IsAssignableFrom(argumentType))
                    {
                        withArgument = mi;
                    }
                }
                if (withArgument != null || without != null)
                {
                    found.method = withArgument ?? without;
                    found.takesArgument = withArgument != null;
                    break;
                }
            }
            _messageCache[key] = found;
            return found;
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        // ---- coroutines ----

        internal static void StartCoroutine(Coroutine co)
        {
            _running.Add(co);
            Advance(co);
        }

        // Runs the coroutine until its next yield (a yielded IEnumerator runs nested, at once).
        private static void Advance(Coroutine co)
        {
            co._waitKind = WaitKind.None;
            co._waitingFor = null;
            while (!co._done)
            {
                if (co._stack.Count == 0)
                {
                    co.Stop();
                    break;
                }
                IEnumerator top = co._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    co.Stop();
                    break;
                }
                if (co._done)
                {
                    break;
                }
                if (!moved)
                {
                    co._stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co._stack.Push(nested);
                    continue;
                }
                Coroutine other = yielded as Coroutine;
                if (other != null && other._done)
                {
                    continue;
                }
                co._yieldFrame = Time.frameCount;
                if (other != null)
                {
                    co._waitKind = WaitKind.Coroutine;
                    co._waitingFor = other;
                }
                else if (yielded is WaitForSeconds)
                {
                    co._waitKind = WaitKind.Seconds;
                    co._resumeTime = (float)(_time + ((WaitForSeconds)yielded)._seconds);
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co._waitKind = WaitKind.EndOfFrame;
                }
                else if (yielded is WaitForFixedUpdate)
                {
                    co._waitKind = WaitKind.FixedUpdate;
                }
                else
                {
                    co._waitKind = WaitKind.NextFrame;
                }
                return;
            }
            _running.Remove(co);
        }

        // Resumes, in this phase, the coroutines that were already waiting for it when the phase began.
        private static void Resume(WaitKind phase)
        {
            foreach (Coroutine co in _running.ToArray())
            {
                if (co._done || !IsDue(co, phase))
                {
                    continue;
                }
                Advance(co);
            }
            _running.RemoveAll(c => c._done);
        }

        private static bool IsDue(Coroutine co, WaitKind phase)
        {
            switch (co._waitKind)
            {
                case WaitKind.Coroutine:
                    return co._waitingFor._done;
                case WaitKind.NextFrame:
                    return phase == WaitKind.NextFrame && co._yieldFrame < Time.frameCount;
                case WaitKind.Seconds:
                    return phase == WaitKind.NextFrame && co._yieldFrame < Time.frameCount && _time >= co._resumeTime - 1e-4;
                default:
                    return co._waitKind == phase;
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            PendingDestroy p;
            p.target = target;
            p.time = _time + delay;
            _pendingDestroys.Add(p);
        }

        private static void ProcessDestroys()
        {
            List<PendingDestroy> due = _pendingDestroys.FindAll(p => p.time <= _time + 1e-4);
            _pendingDestroys.RemoveAll(p => p.time <= _time + 1e-4);
            foreach (PendingDestroy p in due)
            {
                DestroyNow(p.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (target._destroyed)
            {
                return;
            }
            GameObject go = target as GameObject;
            Component component = target as Component;
            if (go != null)
            {
                Transform parent = go._transform._parent;
                if (parent != null)
                {
                    parent._children.Remove(go._transform);
                }
                DestroyHierarchy(go);
            }
            else if (component != null)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted.");
                    return;
                }
                component._gameObject._components.Remove(component);
                DestroyComponent(component);
            }
            else
            {
                target._destroyed = true;
            }
        }

        private static void DestroyHierarchy(GameObject go)
        {
            foreach (Transform child in go._transform._children.ToArray())
            {
                DestroyHierarchy(child.gameObject);
            }
            foreach (Component c in go._components.ToArray())
            {
                DestroyComponent(c);
            }
            _objects.Remove(go);
            go._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            // No OnDestroy message is sent, unlike Unity, which calls OnDestroy on each destroyed
            // component whose Awake ran. Only OnDisable goes out, and only to a component that was
            // enabled.
            if (c._enabledState)
            {
                c._enabledState = false;
                SendMessage(c, "OnDisable");
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
            }
            _scripts.Remove(c);
            c._destroyed = true;
        }
    }
}
