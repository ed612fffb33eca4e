/*
 * Plays one clip from a list each time the object is enabled, through its own AudioSource routed
 * to the mixer group of SoundType. Clips are picked in turn or at random, and pitch and volume can
 * be randomised for each play. The object can switch itself off when the clip ends, so the next
 * enable plays again.
 */
using System;
using UnityEngine;

namespace WelbeVel.Audio {
    /// <summary>
    /// Play sound on enable.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class PlaySoundOnEnable : MonoBehaviour {
        public SoundType SoundType;
        public PlayType PlayType;
        [Space]
        public float Delay = 0;
        public bool DisableOnComplete = false;
        [Space]
        public MinMax RandomPitch;
        public MinMax RandomVolume;
        [Space]
        public AudioClip[] AudioClips;
        protected AudioSource _audioSource;
        protected int _orderCount;

        protected virtual void Awake() {
            _audioSource = GetComponent<AudioSource>();
            // AudioManager.Instance must exist by this Awake. With no master mixer the group is
            // null and the source plays unrouted.
            _audioSource.outputAudioMixerGroup = AudioManager.Instance.GetAudioMixerGroup(SoundType);
        }

        protected virtual void OnEnable() {
            // Invoke calls PlaySound by name after Delay seconds of scaled time, so renaming the
            // method breaks delayed play.
            if (Delay == 0) { PlaySound(); } else { Invoke("PlaySound", Delay); }
        }

        protected virtual void PlaySound() {
            if (AudioClips.Length == 0) return;
            AudioClip audioClip = null;
            switch (PlayType) {
                case PlayType.InOrder:
                    audioClip = AudioClips[_orderCount];
                    // Mathf.Repeat wraps the index: with 3 clips, 2 + 1 = 3 becomes 0.
                    _orderCount = (int)Mathf.Repeat(_orderCount + 1, AudioClips.Length);
                    break;

                case PlayType.Random:
                    // FloorToInt reaches Length only when value is exactly 1, so Min caps the
                    // result. With 4 clips, 0.9 * 4 = 3.6 gives 3.
                    int randomNumber = Mathf.Min(Mathf.FloorToInt(UnityEngine.Random.value * AudioClips.Length), AudioClips.Length - 1);
                    audioClip = AudioClips[randomNumber];
                    break;
            }
            if (RandomPitch.Enable) {
                // The random pitch and volume stay on the source, so they carry into later plays
                // even after Enable is turned off.
                _audioSource.pitch = UnityEngine.Random.Range(RandomPitch.Min, RandomPitch.Max);
            }
            if (RandomVolume.Enable) {
                _audioSource.volume = UnityEngine.Random.Range(RandomVolume.Min, RandomVolume.Max);
            }
            _audioSource.PlayOneShot(audioClip);
            if (DisableOnComplete) {
                // The wait is the clip length in seconds, not adjusted for pitch.
                Invoke("OnComplete", audioClip.length);
            }
        }

        protected virtual void OnComplete() {
            gameObject.SetActive(false);
        }
    }

    [Serializable]
    public class MinMax {
        public bool Enable = false;
        public float Min = 0;
        public float Max = 1;
    }
}
