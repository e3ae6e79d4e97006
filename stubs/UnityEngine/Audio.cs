// Part of the plain stand-in for Unity (not Unity's code): audio clips, sources and the mixer.
// No sound is made: a source only keeps time.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal AudioClip(float length) { this.length = length; }

        // Seconds.
        public float length { get; }
    }

    // Play runs the clip for its length (again and again with loop); PlayOneShot runs beside it.
    // Time goes on 1/60 s a frame, whatever Time.timeScale is (sound is not slowed in Unity either).
    public sealed class AudioSource : Behaviour
    {
        bool m_playing;
        float m_time;
        [NonSerialized] List<float> m_oneShots;

        AudioClip m_clip;

        // Another clip stops what Play started, as in Unity.
        public AudioClip clip
        {
            get => m_clip;
            set
            {
                if (value != m_clip) { m_playing = false; m_time = 0f; }
                m_clip = value;
            }
        }

        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying => m_playing || (m_oneShots != null && m_oneShots.Count > 0);

        // Seconds into the clip that Play started.
        public float time { get => m_time; set => m_time = value; }

        public void Play()
        {
            if (!clip) return;
            m_playing = true;
            m_time = 0f;
        }

        public void Stop()
        {
            m_playing = false;
            m_time = 0f;
            m_oneShots?.Clear();
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!clip) return;
            (m_oneShots ??= new List<float>()).Add(clip.length);
        }

        internal void Advance(float seconds)
        {
            if (m_playing)
            {
                m_time += seconds;
                float length = clip ? clip.length : 0f;
                if (m_time >= length)
                {
                    if (loop && length > 0f) m_time %= length;
                    else { m_playing = false; m_time = 0f; }
                }
            }
            if (m_oneShots == null) return;
            for (int i = m_oneShots.Count - 1; i >= 0; i--)
            {
                m_oneShots[i] -= seconds;
                if (m_oneShots[i] <= 0f) m_oneShots.RemoveAt(i);
            }
        }

        internal override void Cloned() => m_oneShots = null;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        internal string path;
    }

    // Read from a text file "NAME.mixer" under Resources, one entry a line:
    //   group=Master/BGM      a group, by its path (its name is the last part)
    //   param=BGMVolume       an exposed float, 0 at first (param=NAME=VALUE gives another start)
    // Blank lines and lines starting with '#' are skipped.
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        internal static AudioMixer Parse(string[] lines)
        {
            var mixer = new AudioMixer();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split('=');
                if (parts[0] == "group" && parts.Length > 1)
                {
                    string path = parts[1].Trim();
                    mixer.m_groups.Add(new AudioMixerGroup { path = path, name = path.Substring(path.LastIndexOf('/') + 1) });
                }
                else if (parts[0] == "param" && parts.Length > 1)
                {
                    mixer.m_floats[parts[1].Trim()] = parts.Length > 2 ? float.Parse(parts[2], CultureInfo.InvariantCulture) : 0f;
                }
            }
            return mixer;
        }

        // The groups whose path contains the text, in file order.
        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            m_groups.FindAll(g => g.path.Contains(subPath)).ToArray();

        // Only exposed parameters can be set; false for another name.
        public bool SetFloat(string name, float value)
        {
            if (!m_floats.ContainsKey(name)) return false;
            m_floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_floats.TryGetValue(name, out value);
    }
}
