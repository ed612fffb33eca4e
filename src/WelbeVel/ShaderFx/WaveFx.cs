/*
 * Drives a wave shader through one Material, with setters for its wave vector, background color,
 * scale and speed, and DOTween tweens that animate them over time. The wave vector is the stored
 * color multiplied by the stored alpha, so SetColor and SetAlpha each rewrite it using the other's
 * last value. Each tweened property has one tween field; starting a new tween of that kind kills
 * the previous one without completing it, and Reset kills them all before restoring the defaults.
 * Awake calls Reset, so the material starts at the default values.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

namespace WelbeVel.ShaderFx
{
    public class WaveFx : MonoBehaviour
    {
        public Material WaveMaterial;
        /// <summary>
        /// Multiplied by DefaultAlpha in Reset; with the default alpha of 0 the wave vector starts
        /// at zero.
        /// </summary>
        public Vector3 DefaultWaveColor = Vector3.one;
        public Color DefaultBackground = Color.black;
        public float DefaultScale = 0;
        public float DefaultSpeed = 15f;
        public float DefaultAlpha = 0;
        protected Tween fadeTween;
        protected Tween backgroundTween;
        protected Tween colorTween;
        protected Tween scaleTween;
        protected Tween speedTween;
        protected Tween alphaTween;
        protected Vector3 waveColor;
        protected float waveAlpha;

        public void Awake()
        {
            Reset();
        }

        public void SetAlpha(float value)
        {
            if (WaveMaterial == null)
                return ;
            // Example: a waveColor of (1, 0.5, 0) with value 0.5 writes (0.5, 0.25, 0) to
            // _wave_Settings.
            waveAlpha = value;
            WaveMaterial.SetVector("_wave_Settings", waveColor * value);
        }

        public void SetColor(Vector3 color)
        {
            waveColor = color;
            if (WaveMaterial != null)
            {
                WaveMaterial.SetVector("_wave_Settings", waveColor * waveAlpha);
            }
        }

        public void SetBackgroundColor(Color color)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetColor("_Color", color);
            }
        }

        public void SetScale(float value)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetFloat("_scale", value);
            }
        }

        public void SetSpeed(float value)
        {
            if (WaveMaterial != null)
            {
                WaveMaterial.SetFloat("_timeSpeed", value);
            }
        }

        public Tween TweenBackground(Color from, Color to, float duration)
        {
            if (backgroundTween != null) backgroundTween.Kill(false);
            // The tween runs a 0 to 1 factor and lerps between the captured from and to colors, so
            // both endpoints are fixed when the tween starts.
            backgroundTween = DOVirtual.Float(0f, 1, duration, (float fade) =>
             {
                 var tempColor = Color.Lerp(from, to, fade);
                 SetBackgroundColor(tempColor);
             });
            return backgroundTween;
        }

        public Tween Fade(float to, float duration)
        {
            if (fadeTween != null) fadeTween.Kill(false);
            // Each update lerps from the material's current color rather than a fixed start, so
            // alpha covers the fraction fade of the remaining gap: going from 0 to 1, an update at
            // fade 0.5 gives 0.5, one at 0.8 then gives 0.9, and fade 1 lands exactly on to.
            fadeTween = DOVirtual.Float(0f, 1, duration, (float fade) =>
            {
                if (WaveMaterial != null)
                {
                    Color from = WaveMaterial.GetColor("_Color");
                    Color newColor = from;
                    newColor.a = to;
                    WaveMaterial.SetColor("_Color", Color.Lerp(from, newColor, fade));
                }
            });
            fadeTween.OnComplete(() =>
            {
                fadeTween.Kill(false);
            });
            return fadeTween;
        }

        public Tween TweenColor(Vector3 from, Vector3 to, float duration)
        {
            if (colorTween != null) colorTween.Kill(false);
            colorTween = DOVirtual.Float(0f, 1, duration, (float fade) =>
            {
                var tempColor = Vector3.Lerp(from, to, fade);
                SetColor(tempColor);
            });
            return colorTween;
        }

        public Tween TweenScale(float to, float duration)
        {
            if (scaleTween != null) scaleTween.Kill(false);
            var from = 0f;
            // Starts from the material's current _scale, or from 0 when there is no material.
            if (WaveMaterial != null) from = WaveMaterial.GetFloat("_scale");
            scaleTween = DOVirtual.Float(from, to, duration, (float fade) =>
            {
                SetScale(fade);
            });
            return scaleTween;
        }

        public Tween TweenScale(float from, float to, float duration)
        {
            if (scaleTween != null) scaleTween.Kill(false);
            scaleTween = DOVirtual.Float(from, to, duration, (float fade) =>
            {
                SetScale(fade);
            });
            return scaleTween;
        }

        public Tween TweenSpeed(float from, float to, float duration)
        {
            if (speedTween != null) speedTween.Kill(false);
            speedTween = DOVirtual.Float(from, to, duration, (float fade) =>
            {
                SetSpeed(fade);
            });
            return speedTween;
        }

        public Tween FadeAlpha(float to, float duration)
        {
            if (alphaTween != null) alphaTween.Kill(false);
            // Starts from the last alpha stored by SetAlpha, so it continues from wherever a
            // previous alpha tween or setter left off.
            alphaTween = DOVirtual.Float(waveAlpha, to, duration, (float fade) =>
            {
                SetAlpha(fade);
            });
            return alphaTween;
        }

        public Tween TweenAlpha(float from, float to, float duration)
        {
            if (alphaTween != null) alphaTween.Kill(false);
            alphaTween = DOVirtual.Float(from, to, duration, (float fade) =>
            {
                SetAlpha(fade);
            });
            return alphaTween;
        }

        public void Reset()
        {
            // Kill(false) stops each tween without jumping it to its end value, so no final tween
            // update overwrites the defaults set below.
            if (fadeTween != null) fadeTween.Kill(false);
            if (backgroundTween != null) backgroundTween.Kill(false);
            if (colorTween != null) colorTween.Kill(false);
            if (scaleTween != null) scaleTween.Kill(false);
            if (speedTween != null) speedTween.Kill(false);
            if (alphaTween != null) alphaTween.Kill(false);
            // SetColor runs before SetAlpha, so the wave vector is first written with the old
            // alpha and then rewritten as DefaultWaveColor times DefaultAlpha.
            SetColor(DefaultWaveColor);
            SetBackgroundColor(DefaultBackground);
            SetScale(DefaultScale);
            SetSpeed(DefaultSpeed);
            SetAlpha(DefaultAlpha);
        }
    }
}
