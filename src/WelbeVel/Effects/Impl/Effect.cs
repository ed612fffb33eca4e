/*
 * Wraps a ParticleSystem found on this object or its children behind IEffect, forwarding Play,
 * Pause and Stop to it and reporting whether it is still playing; each call does nothing when no
 * particle system was found.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    public class Effect : MonoBehaviour, IEffect
    {
        [SerializeField] private ParticleSystem _particleSystem;
        /// <summary>
        /// Passed to every ParticleSystem call, so when true the child particle systems are played,
        /// paused or stopped together with the main one.
        /// </summary>
        [SerializeField] private bool _withChildren;

        private bool _isPlaying;

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        public Transform Transform
        {
            get
            {
                return transform;
            }
        }

        public bool IsAlive
        {
            get
            {
                // Reports false rather than throwing when no particle system is assigned or found.
                return _particleSystem != null ? _particleSystem.isPlaying : false;
            }
        }

        public void Pause()
        {
            if (_particleSystem != null) _particleSystem.Pause(_withChildren);
        }

        public void Play()
        {
            if (_particleSystem != null) _particleSystem.Play(_withChildren);
        }

        public void Stop()
        {
            if (_particleSystem != null) _particleSystem.Stop(_withChildren);
        }

        private void Awake()
        {
            GetParticleSystem();
        }

        private void OnEnable()
        {
            GetParticleSystem();
        }

        /// <summary>
        /// Runs from both Awake and OnEnable but only searches while the field is empty, so a
        /// system assigned in the inspector is kept; GetComponentInChildren also checks this
        /// GameObject itself.
        /// </summary>
        private void GetParticleSystem()
        {
            if (_particleSystem == null)
            {
                _particleSystem = GetComponentInChildren<ParticleSystem>();
            }
        }
    }
}
