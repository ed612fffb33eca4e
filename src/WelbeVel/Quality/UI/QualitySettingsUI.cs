/*
 * Binds two sliders to QualityManager. Enabling the panel copies the current settings onto the
 * sliders and starts listening. Each change applies the setting and plays a UI sound, and
 * disabling the panel stops listening and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Quality.UI
{
    public class QualitySettingsUI : MonoBehaviour
    {

        public Slider AntiAliasingSilder;
        public Slider TextureQuality;

        public AudioClip ButtonSound;

        protected virtual void OnEnable()
        {
            if(AntiAliasingSilder != null)
            {
                // The value is set before the listener is added, so this initial sync does not
                // apply the setting or play the sound.
                AntiAliasingSilder.value = QualityManager.AntiAliasing;
                AntiAliasingSilder.onValueChanged.AddListener(OnAntiAliasingSilderChanged);
            }

            if(TextureQuality != null)
            {
                // The texture slider is inverted against the stored limit so that higher means
                // sharper. With maxValue 3, limit 0 shows as 3, and slider value 1 stores limit 2.
                TextureQuality.value = Mathf.Abs(Mathf.RoundToInt(QualityManager.TextureQuality) - Mathf.RoundToInt(TextureQuality.maxValue));
                TextureQuality.onValueChanged.AddListener(OnTextureQualityChanged);
            }

        }

        protected virtual void OnDisable()
        {
            if(AntiAliasingSilder != null)
            {
                AntiAliasingSilder.onValueChanged.RemoveListener(OnAntiAliasingSilderChanged);
            }

            if(TextureQuality != null)
            {
                TextureQuality.onValueChanged.RemoveListener(OnTextureQualityChanged);
            }

            QualityManager.Save();
        }

        protected void OnAntiAliasingSilderChanged(float value)
        {
            QualityManager.AntiAliasing = Mathf.RoundToInt(value);
            AudioManager.Instance.PlayOneShot(ButtonSound, 1f, SoundType.UI, 1f);
        }

        protected void OnTextureQualityChanged(float value)
        {
            QualityManager.TextureQuality = Mathf.Abs(Mathf.RoundToInt(value) - Mathf.RoundToInt(TextureQuality.maxValue));
            AudioManager.Instance.PlayOneShot(ButtonSound, 1f, SoundType.UI, 1f);
        }

    }
}
