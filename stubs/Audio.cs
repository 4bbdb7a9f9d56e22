// Stand-in for the Unity engine: clips with a length, sources whose time runs while they play, and
// a mixer holding group paths and exposed parameters. No sound is made.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private bool paused;

        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float time;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Plays from the current time.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        public void Pause()
        {
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }

        /// <summary>
        /// Stops and rewinds.
        /// </summary>
        public void Stop()
        {
            isPlaying = false;
            paused = false;
            time = 0;
        }

        internal void Advance(float seconds)
        {
            if (isPlaying)
            {
                time += seconds;
                if (clip == null || time >= clip.length)
                {
                    Stop();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        private readonly AudioMixerGroup[] groups;
        private readonly Dictionary<string, float> parameters;

        public AudioMixer(string[] groupPaths, params string[] exposedParameters)
        {
            groups = groupPaths.Select(path => new AudioMixerGroup { name = path }).ToArray();
            parameters = exposedParameters.ToDictionary(parameter => parameter, parameter => 0f);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(group => group.name.StartsWith(subPath)).ToArray();
        }

        /// <summary>
        /// False for a name that the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            if (!parameters.ContainsKey(name))
            {
                return false;
            }
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}
