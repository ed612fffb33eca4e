// Stand-in for DOTween (DG.Tweening): DOTween.To/KillAll and the DOVirtual value tween and delayed call.
using System;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
            => new ValueTween<float>(null, duration, getter, setter, endValue, Lerp.Float);

        public static int KillAll() => TweenRunner.KillAll();
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
            => new ValueTween<float>(null, duration, () => from, v => onVirtualUpdate(v), to, Lerp.Float);

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
            => new Tween(delay, null) { onFinish = callback, unscaled = ignoreTimeScale, ease = Ease.Linear };
    }
}
