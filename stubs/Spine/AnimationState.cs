// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks that advance their time and raise
// Complete when the time passes the animation's duration (each loop when looping), as Spine does.
// Nothing is posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>Raised for every track's completion, after the entry's own Complete.</summary>
        public event TrackEntryDelegate Complete;

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();
        private float _timeScale = 1f;

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public float TimeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }

        /// <summary>Starts the named animation on the track now, replacing what it played. An unknown name throws, as in Spine.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation", "animation cannot be null.");
            }
            while (_tracks.Count <= trackIndex)
            {
                _tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < _tracks.Count ? _tracks[trackIndex] : null;
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        /// <summary>Advances every track by delta x TimeScale x the entry's timeScale.</summary>
        public void Update(float delta)
        {
            delta *= _timeScale;
            foreach (TrackEntry entry in _tracks)
            {
                if (entry != null)
                {
                    entry.trackTime += delta * entry.timeScale;
                }
            }
        }

        /// <summary>
        /// Raises Complete for each track whose time has passed its animation's end since the last Apply
        /// (a looping track: each time it wraps). Events are raised after all tracks are checked, so
        /// handlers may set or clear tracks.
        /// </summary>
        public void Apply(Skeleton skeleton)
        {
            List<TrackEntry> completed = new List<TrackEntry>();
            foreach (TrackEntry entry in _tracks)
            {
                if (entry != null && entry.CheckComplete())
                {
                    completed.Add(entry);
                }
            }
            foreach (TrackEntry entry in completed)
            {
                entry.RaiseComplete();
                if (Complete != null)
                {
                    Complete(entry);
                }
            }
        }
    }

    public class TrackEntry
    {
        public event AnimationState.TrackEntryDelegate Complete;

        public float timeScale = 1f;
        internal float trackTime;
        private float _trackLast = -1f;
        private readonly int _trackIndex;
        private readonly Animation _animation;
        private bool _loop;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            _trackIndex = trackIndex;
            _animation = animation;
            _loop = loop;
        }

        public int TrackIndex { get { return _trackIndex; } }
        public Animation Animation { get { return _animation; } }

        public bool Loop
        {
            get { return _loop; }
            set { _loop = value; }
        }

        public float TimeScale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        /// <summary>Seconds since the track started, scaled by the time scales.</summary>
        public float TrackTime
        {
            get { return trackTime; }
            set { trackTime = value; }
        }

        /// <summary>The time within the animation: wrapped when looping, else held at its end.</summary>
        public float AnimationTime
        {
            get
            {
                float duration = _animation.Duration;
                if (_loop)
                {
                    return duration > 0f ? trackTime % duration : 0f;
                }
                return Math.Min(trackTime, duration);
            }
        }

        // Spine's rule: a looping entry completes when its wrapped time goes back (or every apply with no
        // duration); a non-looping one once, when its time first reaches the end.
        internal bool CheckComplete()
        {
            float duration = _animation.Duration;
            bool complete;
            if (_loop)
            {
                complete = duration <= 0f || Math.Floor(trackTime / duration) > Math.Floor(Math.Max(_trackLast, 0f) / duration);
            }
            else
            {
                complete = trackTime >= duration && _trackLast < duration;
            }
            _trackLast = trackTime;
            return complete;
        }

        internal void RaiseComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }

        public override string ToString()
        {
            return _animation.Name;
        }
    }
}
