// Stand-in for the Unity engine's Input and Touch: touches are put in by the host or tests
// (Input.AddTouch / Input.EndTouch); a touch is Began on its first frame, then Stationary, Ended for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private sealed class TouchState
        {
            public int fingerId;
            public Vector2 position;
            public bool overUI;
            public bool seen;
            public bool ended;
            public bool reportedEnded;
        }

        private static readonly List<TouchState> _states = new List<TouchState>();
        private static Touch[] _touches = new Touch[0];
        private static bool _firstOverUI;
        private static int _nextFingerId;

        public static int touchCount
        {
            get { return _touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])_touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return _touches[index];
        }

        public static float GetAxis(string axisName)
        {
            // This stub always returns 0 for any name, while Unity reads the axis from the input
            // settings and throws for a name that is not set up.
            return 0f;
        }

        public static Vector3 acceleration
        {
            // This stub always gives zero, while Unity reports the device's accelerometer.
            get { return Vector3.zero; }
        }

        /// <summary>Puts a finger on the screen (pixels, origin bottom left) from the next frame on; returns its fingerId.</summary>
        public static int AddTouch(Vector2 screenPos, bool overUI = false)
        {
            TouchState s = new TouchState();
            s.fingerId = _nextFingerId++;
            s.position = screenPos;
            s.overUI = overUI;
            _states.Add(s);
            return s.fingerId;
        }

        /// <summary>Lifts the finger: its touch is Ended on the next frame, then gone.</summary>
        public static void EndTouch(int fingerId)
        {
            foreach (TouchState s in _states)
            {
                if (s.fingerId == fingerId)
                {
                    s.ended = true;
                }
            }
        }

        internal static bool IsPointerOverUI
        {
            get { return _firstOverUI; }
        }

        internal static void NewFrame()
        {
            _states.RemoveAll(s => s.reportedEnded);
            List<Touch> current = new List<Touch>();
            foreach (TouchState s in _states)
            {
                Touch t = new Touch();
                t.fingerId = s.fingerId;
                t.position = s.position;
                if (!s.seen)
                {
                    s.seen = true;
                    t.phase = TouchPhase.Began;
                }
                else if (s.ended)
                {
                    s.reportedEnded = true;
                    t.phase = TouchPhase.Ended;
                }
                else
                {
                    // A touch here is never Moved or Canceled, since it keeps the position it was
                    // added with, while Unity reports Moved when a finger moves.
                    t.phase = TouchPhase.Stationary;
                }
                current.Add(t);
            }
            _touches = current.ToArray();
            _firstOverUI = _states.Count > 0 && _states[0].overUI;
        }

        internal static void Reset()
        {
            _states.Clear();
            _touches = new Touch[0];
            _firstOverUI = false;
            _nextFingerId = 0;
        }
    }
}
