/*
 * One effect instance with play, pause and stop controls and an alive flag.
 */
using UnityEngine;

namespace WelbeVel.Effects.Api
{
    public interface IEffect
    {
        GameObject GameObject { get; }
        Transform Transform { get; }
        bool IsAlive { get; }
        void Play();
        void Pause();
        void Stop();
    }
}
