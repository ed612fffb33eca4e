/*
 * Animates one gem icon in the hub. It can pop in with a bouncy scale, fly toward a target
 * transform on an arched path while playing a sound, and be reset to the scale and position
 * captured in Awake. Every tween here runs on unscaled time. IsPlaying reports whether the flight
 * is still running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using WelbeVel.Audio;

namespace WelbeVel.Hub
{
    public class GemItemUI : MonoBehaviour
    {
        [Header("Gem settings")]
        public Image GemImage;
        public int Value;

        [Header("Audio")]
        public AudioClip BlinkSound;

        protected Tween _scaleTween;
        protected Tween _jumpTween;

        protected Vector3 _defaultScale;
        protected Vector3 _defaultPosition;

        /// <summary>
        /// Captures the root transform's scale and world position; ResetGem restores both, and
        /// SetActive uses the scale as the pop-in target for the image.
        /// </summary>
        protected virtual void Awake()
        {
            _defaultScale = transform.localScale;
            _defaultPosition = transform.position;
        }

        public virtual void ResetGem()
        {
            SetActive(true);
            transform.localScale = _defaultScale;
            transform.position = _defaultPosition;

            if (_scaleTween != null)
            {
                _scaleTween.Kill();
            }

            if (_jumpTween != null)
            {
                _jumpTween.Kill();
            }
        }

        public bool IsPlaying()
        {
            return _jumpTween != null && _jumpTween.IsPlaying();
        }

        /// <summary>
        /// Starts from the image's current position and reads endPos on every update, so a moving
        /// target is followed. x and z move linearly, while y comes from Math3D.CubicInterpolate
        /// with start and end each passed twice. The image is hidden when the flight completes.
        /// </summary>
        public virtual Tween DoJumpFx(Transform endPos, float duration)
        {
            Vector3 startPos = GemImage.transform.position;

            if (_jumpTween != null)
            {
                _jumpTween.Kill();
            }

            AudioManager.Instance.PlayOneShot(BlinkSound, 1f, SoundType.UI, 1f);

            _jumpTween = DOVirtual.Float(0, 1, duration, (t) =>
            {
                Vector3 p = startPos;
                p.x = Mathf.Lerp(startPos.x, endPos.position.x, t);
                p.y = Math3D.CubicInterpolate(startPos, startPos, endPos.position, endPos.position, t).y;
                p.z = Mathf.Lerp(startPos.z, endPos.position.z, t);
                GemImage.transform.position = p;
            });
            _jumpTween.SetUpdate(true);
            _jumpTween.OnComplete(() => SetActive(false));

            return _jumpTween;
        }

        /// <summary>
        /// Enabling pops the image from zero to _defaultScale over 1s with OutBounce after the
        /// given delay; disabling only hides it, after killing any pop-in.
        /// </summary>
        public virtual void SetActive(bool value, float delay = 0)
        {
            if (GemImage == null)
                return;

            if (_scaleTween != null)
            {
                _scaleTween.Kill();
            }

            GemImage.enabled = value;
            if (value)
            {
                GemImage.transform.localScale = Vector3.zero;
                _scaleTween = GemImage.transform.DOScale(_defaultScale, 1);
                _scaleTween.SetEase(Ease.OutBounce);
                _scaleTween.SetUpdate(true);
                _scaleTween.SetDelay(delay);
            }
        }
    }
}
