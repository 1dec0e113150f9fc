// Stand-in for the Unity engine's audio: written from what src/ calls, not from the engine's code. Nothing is heard;
// sources keep what they would be playing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Seconds.
        public float length { get; private set; }

        public static AudioClip Blank(string name, float length = 1.5f)
        {
            return new AudioClip { name = name, length = length };
        }
    }

    // Playback time runs on Time.unscaledTime: pausing the game by timeScale does not pause sound.
    public class AudioSource : Behaviour
    {
        private float level = 1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Kept within 0..1.
        public float volume
        {
            get { return level; }
            set { level = Mathf.Clamp01(value); }
        }

        [NonSerialized]
        private bool playing;
        [NonSerialized]
        private float startTime;
        [NonSerialized]
        private List<(AudioClip clip, float start)> oneShots = new List<(AudioClip clip, float start)>();

        // After Play, until Stop or, without loop, until the clip's length has passed; false while inactive.
        public bool isPlaying
        {
            get
            {
                if (!playing || clip == null || !isActiveAndEnabled)
                {
                    return false;
                }
                return loop || Time.unscaledTime - startTime < clip.length;
            }
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        public void Play()
        {
            if (!CanPlay())
            {
                return;
            }
            playing = clip != null;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }

        // Plays over whatever is playing, for the clip's length; clip is left as it was.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null)
            {
                Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
                return;
            }
            if (CanPlay())
            {
                oneShots.RemoveAll(shot => !Sounding(shot));
                oneShots.Add((clip, Time.unscaledTime));
            }
        }

        // Host-facing: the one-shot clips still sounding; none while inactive.
        public IEnumerable<AudioClip> OneShotsPlaying => isActiveAndEnabled
            ? oneShots.Where(Sounding).Select(shot => shot.clip).ToArray() : Enumerable.Empty<AudioClip>();

        private static bool Sounding((AudioClip clip, float start) shot)
        {
            return Time.unscaledTime - shot.start < shot.clip.length;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }

    // Exposed parameters as plain numbers: whatever SetFloat stored.
    public class AudioMixer : Object
    {
        public Dictionary<string, float> Values { get; } = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            Values[name] = value;
            return true;
        }

        // False for a name never set.
        public bool GetFloat(string name, out float value)
        {
            return Values.TryGetValue(name, out value);
        }
    }
}
