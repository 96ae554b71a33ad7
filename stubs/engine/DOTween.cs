// Stand-in for DOTween (DG.Tweening): the tweens the scripts start, advanced by the engine's frames.
// Each calls its callback at the end; one whose object was destroyed is dropped quietly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutBounce }

    public enum PathType { CatmullRom }

    public class Tweener
    {
        static readonly List<Tweener> running = new List<Tweener>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        Ease? ease;
        public TweenCallback onComplete;

        internal Tweener(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Stops the tween where it is, without its callback.</summary>
        public void Kill() => running.Remove(this);

        internal static void Step(float deltaTime)
        {
            foreach (var t in running.ToArray())
            {
                if (!t.target)
                {
                    running.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float p = Math.Min(1, t.elapsed / t.duration);
                Engine.Safe(() => t.apply(t.ease == Ease.OutBounce ? OutBounce(p) : p));
                if (p < 1) continue;
                running.Remove(t);
                Engine.Safe(() => t.onComplete?.Invoke());
            }
        }

        static float OutBounce(float p)
        {
            const float k = 7.5625f, d = 2.75f;
            if (p < 1 / d) return k * p * p;
            if (p < 2 / d) return k * (p -= 1.5f / d) * p + 0.75f;
            if (p < 2.5f / d) return k * (p -= 2.25f / d) * p + 0.9375f;
            return k * (p -= 2.625f / d) * p + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            var from = t.position;
            return new Tweener(t, duration, p => t.position = Vector3.Lerp(from, endValue, p));
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            float from = t.position.y;
            return new Tweener(t, duration, p => t.position = new Vector3(t.position.x, Lerp(from, endValue, p), t.position.z));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            float from = t.localPosition.y;
            return new Tweener(t, duration, p => t.localPosition.y = Lerp(from, endValue, p));
        }

        /// <summary>Shakes the scale by up to strength, less as it goes, and ends where it began.</summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness = 90)
        {
            var from = t.localScale;
            return new Tweener(t, duration, p => t.localScale = from + Vector3.one * (strength * (1 - p) * UnityEngine.Random.Range(-1f, 1f)));
        }

        /// <summary>A Catmull-Rom curve from the current position through the points in order.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType)
        {
            var points = new List<Vector3> { t.position };
            points.AddRange(path);
            int n = path.Length;
            return new Tweener(t, duration, p =>
            {
                int i = Math.Min((int)(p * n), n - 1);
                float u = p * n - i;
                Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, n)];
                t.position = 0.5f * (2 * p1 + (p2 - p0) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (3 * p1 - p0 - 3 * p2 + p3) * (u * u * u));
            });
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            float from = r.color.a;
            return new Tweener(r, duration, p => r.color.a = Lerp(from, endValue, p));
        }
    }
}
