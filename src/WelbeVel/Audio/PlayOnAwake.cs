using System;
using UnityEngine;

namespace WelbeVel.Audio {
    /// <summary>
    /// Simple script for play audio on Awake
    /// </summary> 
    public class PlayOnAwake : MonoBehaviour {
        public AudioClip Clip;
        public SoundType Type;
        public float Volume = 1;
        public float Pitch = 1;
        // Use this for initialization
        private void Awake() {
            // Runs in Awake, so AudioManager.Instance must be reachable at that point; a null clip
            // is ignored by PlayOneShot.
            AudioManager.Instance.PlayOneShot(Clip, Volume, Type, Pitch);
        }
    }
}
