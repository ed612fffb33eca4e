/*
 * Binds UI sliders to AudioManager volumes per SoundType. Each enable loads the stored volumes
 * into the sliders and starts listening, each change updates the volume and may play a short
 * preview clip, and each disable drops the listeners and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace WelbeVel.Audio.UI {
    public class AudioSettingsUI : MonoBehaviour {
        public AudioSlider[] AudioSliders;
        [Serializable]
        public class AudioSlider {
            public SoundType SoundType;
            public Slider Slider;
            public AudioClip AudioClip;
            [HideInInspector]
            public float time;
            public float AudioClipDelay = 0.1f;
        }

        protected virtual void OnDisable() {
            foreach (AudioSlider current in AudioSliders) {
                if (current.Slider != null) current.Slider.onValueChanged.RemoveAllListeners();
            }
            AudioManager.Instance.Save();
        }


        protected virtual void OnEnable() {
            for (int i = 0; i < AudioSliders.Length; i++) {
                AudioSlider current = AudioSliders[i];
                if (current.Slider == null) continue;
                // The value is set before the listener is added, so loading it does not trigger
                // OnValueChanged.
                current.Slider.value = AudioManager.Instance.GetVolume(current.SoundType);
                int tempIndex = i;
                current.Slider.onValueChanged
                    .AddListener(
                        v => { OnValueChanged(i, tempIndex); });
            }
        }

        protected virtual void OnValueChanged(float value, int index) {
            AudioSlider current = AudioSliders[index];
            AudioManager.Instance.SetVolume(current.SoundType, current.Slider.value);
            // Previews are throttled: with AudioClipDelay 0.1 and a last play at 5.00, a change at
            // 5.05 stays silent and one at 5.12 plays.
            if (current.AudioClip != null && current.time + current.AudioClipDelay < Time.time) {//Play Clip so you can hear the volume
                AudioManager.Instance.PlayOneShot(current.AudioClip, 1, current.SoundType);
                current.time = Time.time;
            }
        }
    }
}
