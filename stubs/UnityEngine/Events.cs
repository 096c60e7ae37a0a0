// Stand-in for the Unity engine's UnityEngine.Events: UnityAction and UnityEvent (runtime listeners only;
// listeners added in code are not copied by Instantiate, as in the engine).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            _listeners.Remove(call);
        }

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        /// <summary>Calls the listeners present when Invoke starts, in the order added; an exception in one is
        /// logged, as the engine's event system does, and the rest still run.</summary>
        public void Invoke()
        {
            UnityAction[] calls = _listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                try
                {
                    calls[i]();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }
    }
}
