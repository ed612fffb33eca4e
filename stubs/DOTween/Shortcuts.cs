// Stand-in for DOTween (DG.Tweening): the shortcut tweens on Transform, Graphic/Image and AudioSource, including shake and path.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => new ValueTween<Vector3>(t, duration, () => t.position, v => t.position = v, endValue, Lerp.Vector);

        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => new ValueTween<float>(t, duration, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, Lerp.Float);

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => new ValueTween<float>(t, duration, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, Lerp.Float);

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration)
            => new ValueTween<float>(t, duration, () => t.position.z, z => { var p = t.position; p.z = z; t.position = p; }, endValue, Lerp.Float);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration)
            => new ValueTween<Quaternion>(t, duration, () => t.rotation, q => t.rotation = q, Quaternion.Euler(endValue), Quaternion.Slerp);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => new ValueTween<Vector3>(t, duration, () => t.localScale, v => t.localScale = v, endValue, Lerp.Vector);

        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
            => new ShakeTween(t, duration, strength, vibrato, randomness, snapping, fadeOut);

        /// <summary>
        /// This stub ignores pathMode and always turns the target in full 3D when a look-at is set.
        /// DOTween uses the path mode to orient the target for 2D paths.
        /// </summary>
        public static PathTweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
            => new PathTweener(t, duration, path, pathType, resolution);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
            => new ValueTween<Color>(g, duration, () => g.color, c => g.color = c, endValue, Lerp.Colour);

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
            => new ValueTween<float>(g, duration, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, endValue, Lerp.Float);

        public static Tweener DOFillAmount(this Image image, float endValue, float duration)
            => new ValueTween<float>(image, duration, () => image.fillAmount, f => image.fillAmount = f, Mathf.Clamp01(endValue), Lerp.Float);

        public static Tweener DOFade(this AudioSource source, float endValue, float duration)
            => new ValueTween<float>(source, duration, () => source.volume, v => source.volume = v, Mathf.Clamp01(endValue), Lerp.Float);
    }

    static class Lerp
    {
        internal static float Float(float a, float b, float t) => a + (b - a) * t;
        internal static Vector3 Vector(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        internal static Color Colour(Color a, Color b, float t)
            => new Color(Float(a.r, b.r, t), Float(a.g, b.g, t), Float(a.b, b.b, t), Float(a.a, b.a, t));
    }

    // Shakes the local position through vibrato turns a second, each turn going back the other way within `randomness` degrees, and ends where it began.
    sealed class ShakeTween : Tweener
    {
        readonly Transform tr;
        readonly float strength, randomness;
        readonly int vibrato;
        readonly bool snapping, fadeOut;
        Vector3 origin;
        Vector3[] points;

        internal ShakeTween(Transform tr, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
            : base(duration, tr)
        {
            this.tr = tr;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.snapping = snapping;
            this.fadeOut = fadeOut;
            ease = Ease.Linear;
        }

        internal override void Begin()
        {
            origin = tr.localPosition;
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            points = new Vector3[n + 1];
            Vector3 dir = Random.insideUnitSphere;
            dir = dir.sqrMagnitude > 1e-6f ? dir.normalized : Vector3.up;
            for (int i = 1; i < n; i++)
            {
                points[i] = dir * (strength * (fadeOut ? 1f - (float)i / n : 1f));
                dir = Quaternion.Euler(Random.Range(-randomness, randomness), Random.Range(-randomness, randomness), 0f) * -dir;
            }
        }

        internal override void Apply(float t)
        {
            float f = Mathf.Clamp01(t) * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            Vector3 offset = Lerp.Vector(points[i], points[i + 1], f - i);
            // Only the offset is rounded here, so a position that starts off whole numbers stays
            // off them. DOTween's snapping rounds the tweened position itself.
            if (snapping) offset = new Vector3(Mathf.Round(offset.x), Mathf.Round(offset.y), Mathf.Round(offset.z));
            tr.localPosition = origin + offset;
        }
    }

    // Moves the position along the waypoints (from where it starts) at an even speed; Catmull-Rom curves are cut into `resolution` pieces per waypoint.
    public sealed class PathTweener : Tweener
    {
        readonly Transform tr;
        readonly Vector3[] waypoints;
        readonly PathType type;
        readonly int resolution;
        float lookAhead = -1f;
        Vector3[] samples;
        float[] distances;

        internal PathTweener(Transform tr, float duration, Vector3[] waypoints, PathType type, int resolution) : base(duration, tr)
        {
            this.tr = tr;
            this.waypoints = (Vector3[])waypoints.Clone();
            this.type = type;
            this.resolution = resolution;
        }

        public PathTweener SetLookAt(float lookAhead)
        {
            this.lookAhead = lookAhead;
            return this;
        }

        internal override void Begin()
        {
            var pts = new List<Vector3> { tr.position };
            pts.AddRange(waypoints);
            int pieces = type == PathType.Linear ? 1 : Math.Max(1, resolution);
            var s = new List<Vector3> { pts[0] };
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                Vector3 p0 = pts[Math.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(i + 2, pts.Count - 1)];
                for (int k = 1; k <= pieces; k++)
                    s.Add(type == PathType.Linear ? p2 : CatmullRom(p0, p1, p2, p3, (float)k / pieces));
            }
            samples = s.ToArray();
            distances = new float[samples.Length];
            for (int i = 1; i < samples.Length; i++)
                distances[i] = distances[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
        }

        internal override void Apply(float t)
        {
            Vector3 p = PointAt(t);
            tr.position = p;
            if (lookAhead < 0 || samples.Length < 2) return;
            Vector3 dir = PointAt(Math.Min(t + lookAhead, 1f)) - p;
            if (dir.sqrMagnitude < 1e-8f) dir = samples[samples.Length - 1] - samples[samples.Length - 2];
            if (dir.sqrMagnitude > 1e-8f) tr.rotation = Quaternion.LookRotation(dir);
        }

        Vector3 PointAt(float t)
        {
            float total = distances[distances.Length - 1];
            if (total <= 0f) return samples[samples.Length - 1];
            float d = Mathf.Clamp01(t) * total;
            int i = Array.BinarySearch(distances, d);
            if (i >= 0) return samples[i];
            i = ~i;
            float span = distances[i] - distances[i - 1];
            return Lerp.Vector(samples[i - 1], samples[i], span > 0f ? (d - distances[i - 1]) / span : 1f);
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
