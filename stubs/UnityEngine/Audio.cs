// Stand-in for Unity's audio (Unity engine): silent clips with a length, sources that know when they play, a mixer's exposed parameters.
using System.Collections.Generic;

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
        private float playingUntil = -1;

        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;

        /// <summary>True for the length of what it plays, on unscaled time; a looping source plays on until stopped.</summary>
        public bool isPlaying
        {
            get { return isActiveAndEnabled && Time.unscaledTime < playingUntil; }
        }

        public void Play()
        {
            playingUntil = !clip ? -1 : loop ? float.PositiveInfinity : Time.unscaledTime + clip.length;
        }

        public void PlayOneShot(AudioClip shot)
        {
            if (shot && isActiveAndEnabled)
                playingUntil = Mathf.Max(playingUntil, Time.unscaledTime + shot.length);
        }

        public void Stop()
        {
            playingUntil = -1;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>Host: the parameters this mixer exposes, each with its start value.</summary>
        public AudioMixer(IDictionary<string, float> exposedParameters)
        {
            foreach (var pair in exposedParameters)
                exposed[pair.Key] = pair.Value;
        }

        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name))
                return false;
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return exposed.TryGetValue(name, out value);
        }
    }
}
