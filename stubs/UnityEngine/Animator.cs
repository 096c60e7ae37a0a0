// Stand-in for the Unity engine's Animator. No animation controller runs: it keeps its speed and bool
// parameters, and reports the current state's length from `clipLength`, which the scene sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>Not in the engine: the length in seconds of the clip the current state plays.</summary>
        public float clipLength = 1f;

        [NonSerialized] private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        /// <summary>False for a parameter never set, as the engine answers for an unknown one.</summary>
        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(clipLength, speed);
        }
    }

    public struct AnimatorStateInfo
    {
        private float _length;
        private float _speed;

        internal AnimatorStateInfo(float length, float speed)
        {
            _length = length;
            _speed = speed;
        }

        public float length { get { return _length; } }
        public float speed { get { return _speed; } }
    }
}
