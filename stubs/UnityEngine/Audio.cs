// Stand-in for the Unity engine's AudioClip and AudioSource. No sound is made: a clip only has a length
// (set by the scene's placeholder clips), and a source records every request to play in `Played`, and
// reports isPlaying from the clip's length and the time since it was started.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>In seconds. Settable here (not in the engine) so the scene can give placeholder clips a length.</summary>
        public float length { get; set; }

        /// <summary>The engine's signature: the length is lengthSamples / frequency.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);
        }

        /// <summary>Not in the engine: a silent clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.length = lengthSeconds;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Not in the engine: one request to play.</summary>
        public sealed class PlayRecord
        {
            public AudioClip clip;
            public float delay;
            public bool oneShot;
            public float volumeScale;
            public float time;
        }

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;

        /// <summary>Not in the engine: every Play, PlayDelayed and PlayOneShot asked of this source, in order.</summary>
        [field: NonSerialized]
        public List<PlayRecord> Played { get; } = new List<PlayRecord>();

        [NonSerialized] private bool _playing;
        [NonSerialized] private AudioClip _playingClip;
        [NonSerialized] private float _startTime;

        /// <summary>True from the (delayed) start until the clip's length has passed (always, when looping).</summary>
        public bool isPlaying
        {
            get
            {
                if (!_playing || _playingClip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                float elapsed = Time.time - _startTime;
                return elapsed >= 0f && (loop || elapsed < _playingClip.length);
            }
        }

        public void Play()
        {
            PlayDelayed(0f);
        }

        public void PlayDelayed(float delay)
        {
            Played.Add(new PlayRecord { clip = clip, delay = delay, oneShot = false, volumeScale = 1f, time = Time.time });
            _playingClip = clip;
            _playing = clip != null;
            _startTime = Time.time + delay;
        }

        /// <summary>Plays over whatever is playing; it does not change isPlaying or clip.</summary>
        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Played.Add(new PlayRecord { clip = clip, delay = 0f, oneShot = true, volumeScale = volumeScale, time = Time.time });
        }

        public void Stop()
        {
            _playing = false;
        }
    }
}
