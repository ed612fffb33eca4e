// Stand-in for Unity's audio (UnityEngine AudioSource/AudioClip/AudioListener, UnityEngine.Audio mixers): state only, no sound; each clip started and mixer value set is printed.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A clip with no audio data (the blank placeholder) lasts one second.
        public float length = 1f;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    // A MonoBehaviour here only so that the player loop tells it when it is enabled and disabled.
    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool playOnAwake = true;
        public bool bypassEffects;
        public bool bypassReverbZones;
        public bool bypassListenerEffects;
        public float spatialBlend;
        public AudioMixerGroup outputAudioMixerGroup;

        [NonSerialized] bool playing;
        [NonSerialized] float playTime;

        public bool isPlaying => playing && isActiveAndEnabled;

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (clip == null) return;
            Debug.Log($"[Audio] {name} plays {clip.name}{(loop ? " looped" : "")} at volume {volume:0.##}{(outputAudioMixerGroup != null ? " on " + outputAudioMixerGroup.name : "")}");
            playing = true;
            playTime = 0f;
            Playing.Add(this);
        }

        public void Stop() => playing = false;

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!isActiveAndEnabled) Debug.LogWarning("Can not play a disabled audio source");
            else if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else Debug.Log($"[Audio] {name} plays {clip.name} once at volume {volume * volumeScale:0.##}");
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        void OnDisable() => playing = false;

        static readonly HashSet<AudioSource> Playing = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);

        // Audio runs on unscaled time; a non-looping clip ends after its length (scaled by pitch).
        static AudioSource() => StandIn.Engine.OnFrame += (dt, unscaled) =>
        {
            if (AudioListener.pause) return;
            Playing.RemoveWhere(s => s == null || !s.playing);
            foreach (var s in Playing)
            {
                if (s.clip == null) { s.playing = false; continue; }
                s.playTime += unscaled * Mathf.Abs(s.pitch);
                if (s.playTime < s.clip.length) continue;
                if (s.loop) s.playTime = s.clip.length > 0f ? s.playTime % s.clip.length : 0f;
                else s.playing = false;
            }
        };
    }
}

namespace UnityEngine.Audio
{
    // A ScriptableObject here so that Resources.Load fills it from JSON (its groups).
    public class AudioMixer : ScriptableObject
    {
        // Group paths from the mixer asset, e.g. "Master", "Master/Music".
        public List<string> groups = new List<string> { "Master" };

        [NonSerialized] Dictionary<string, float> parameters;
        [NonSerialized] Dictionary<string, AudioMixerGroup> made;

        /// <summary>
        /// Any name is accepted and true is returned, unlike Unity, whose SetFloat returns false
        /// when the name is not an exposed parameter of the mixer.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            (parameters ??= new Dictionary<string, float>())[name] = value;
            Debug.Log($"[Audio] {this.name} {name} = {value:0.#} dB");
            return true;
        }

        /// <summary>
        /// Only names given to SetFloat are found here. Any other name gives 0 and false. In Unity,
        /// every exposed parameter gives its current value and true, even if it was never set.
        /// </summary>
        public bool GetFloat(string name, out float value) 
        {
            value = 0f;
            return parameters != null && parameters.TryGetValue(name, out value);
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = new List<AudioMixerGroup>();
            made ??= new Dictionary<string, AudioMixerGroup>();
            foreach (var path in groups)
            {
                if (!path.Contains(subPath ?? "")) continue;
                if (!made.TryGetValue(path, out var g))
                {
                    g = new AudioMixerGroup { audioMixer = this, name = path.Substring(path.LastIndexOf('/') + 1) };
                    made[path] = g;
                }
                found.Add(g);
            }
            return found.ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
