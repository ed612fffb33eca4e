/*
 * A clip with its play volume, which the inspector limits to 0-1.
 */
using System;
using UnityEngine;

namespace WelbeVel.Audio {
    [Serializable]
    public class SoundClipSettings {
        public AudioClip AudioClip;
        [Range(0, 1f)]
        public float volume = 1f;
    }
}
