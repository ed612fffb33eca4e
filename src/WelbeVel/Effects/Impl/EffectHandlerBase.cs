/*
 * Abstract MonoBehaviour base for effect handlers, holding the id that subclasses return from ID;
 * the positioned Play overloads do nothing until a subclass overrides them.
 */
using UnityEngine;
using WelbeVel.Effects.Api;

namespace WelbeVel.Effects.Impl
{
    public abstract class EffectHandlerBase : MonoBehaviour, IEffectHandler
    {
        protected int _id;

        public abstract int ID { get; }
        public abstract bool IsPlaying { get; }
        public abstract int CountAlive { get; }

        public abstract void Instantiation(int id);
        public abstract void Play();
        public virtual void Play(Vector3 position) { }
        public virtual void Play(Vector3 position, Quaternion rotation) { }
        public abstract void Pause();
        public abstract void Stop();
    }
}
