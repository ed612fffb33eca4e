/*
 * Drives one IEffect taken from a referenced GameObject, moving this handler's transform to the
 * requested pose when playing and keeping a playing flag of its own. Awake looks up the IEffect
 * once; after that, every control call logs an error and does nothing if that lookup found none.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    public class EffectHandler : EffectHandlerBase
    {
        [SerializeField] private GameObject _effectGO;
        /// <summary>
        /// Set only in Awake; stays null when _effectGO is missing or has no IEffect component.
        /// </summary>
        private IEffect _effect;

        /// <summary>
        /// Set by Play and cleared only by Pause or Stop, so it stays true after the particles
        /// finish on their own; IsPlaying and CountAlive read this flag rather than the effect's
        /// IsAlive.
        /// </summary>
        private bool _isPlaying;

        public override int ID
        {
            get
            {
                return _id;
            }
        }

        public override bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
        }

        public override int CountAlive
        {
            get
            {
                return _isPlaying ? 1 : 0;
            }
        }

        private void Awake()
        {
            if (_effectGO == null)
            {
                Debug.LogError("_effectGO is null, did you forgot to drag in a prefab in to inspector");
                return;
            }

            _effect = _effectGO.GetComponent<IEffect>();
        }

        public override void Instantiation(int id)
        {
            _id = id;
        }

        public override void Play()
        {
            // The shorter overloads fall back to this transform's current position and rotation,
            // so the object stays where it is.
            Play(transform.position, transform.rotation);
        }

        public override void Play(Vector3 position)
        {
            Play(position, transform.rotation);
        }

        public override void Play(Vector3 position, Quaternion rotation)
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            // The effect is started first and this transform is repositioned afterwards, within
            // the same call.
            _effect.Play();

            transform.position = position;
            transform.rotation = rotation;

            _isPlaying = true;
        }

        public override void Pause()
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            _effect.Pause();

            _isPlaying = false;
        }

        public override void Stop()
        {
            if (_effect == null)
            {
                Debug.LogError("_effect is null, does the prefab has an IEffect script on it?");
                return;
            }

            _effect.Stop();

            _isPlaying = false;
        }
    }
}
