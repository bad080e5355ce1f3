// Stand-in for DOTween (DG.Tweening): the shortcut and settings extensions the game's scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.mDelay = delay;
            t.Rewind();
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        /// <summary>loops = -1 repeats for ever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.mLoops = loops;
            t.mLoopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.mOnComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.AddItem(t);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Starts a tween again when it has finished; a killed tween stays dead.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.mKilled && t.mOwner == null && t.mComplete)
            {
                DOTween.Add(t);
            }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return t => target.localScale = Lerp(from, to, t);
            });
        }

        /// <summary>
        /// The snapping flag is ignored here and in the other move shortcuts, while in DOTween it
        /// rounds every tweened value to a whole number.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Value(target, duration, endValue, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return t => target.localPosition = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Value(target, duration, endValue, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Value(target, duration, endValue, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            });
        }

        /// <summary>
        /// A tween of one float on the target: read when the tween begins, then set each frame.
        /// </summary>
        internal static Tweener Value(object target, float duration, float endValue, Func<float> get, Action<float> set)
        {
            return new Tweener(target, duration, () =>
            {
                float from = get();
                return t => set(Lerp(from, endValue, t));
            });
        }

        /// <summary>Turns the euler angles straight towards the end values (no shortest path).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                return t => target.localEulerAngles = Lerp(from, endValue, t);
            });
        }

        /// <summary>
        /// Moves through the waypoints from the current position, each stretch taking the same
        /// time; CatmullRom bends the line through them.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
        {
            // DOTween by default moves along a path at constant speed over its whole length, so
            // longer stretches take more time. Here, each stretch between points gets an equal
            // share of the duration regardless of its length.
            return new Tweener(target, duration, () =>
            {
                List<Vector3> points = new List<Vector3> { target.position };
                foreach (Vector3 p in path)
                {
                    Vector3 last = points[points.Count - 1];
                    if (p.x != last.x || p.y != last.y || p.z != last.z)
                    {
                        points.Add(p);
                    }
                }
                return t => target.position = PathPoint(points, pathType, t);
            });
        }

        private static Vector3 PathPoint(List<Vector3> points, PathType pathType, float t)
        {
            int segments = points.Count - 1;
            if (segments < 1)
            {
                return points[0];
            }
            float scaled = Math.Clamp(t, 0f, 1f) * segments;
            int i = Math.Min((int)scaled, segments - 1);
            float u = scaled - i;
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            if (pathType == PathType.Linear)
            {
                return Lerp(p1, p2, u);
            }
            Vector3 p0 = i > 0 ? points[i - 1] : p1;
            Vector3 p3 = i + 2 < points.Count ? points[i + 2] : p2;
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u), CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
        {
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u * u + (3f * p1 - p0 - 3f * p2 + p3) * u * u * u);
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return ShortcutExtensions.Value(target, duration, endValue, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            });
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Value(target, duration, endValue, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            });
        }
    }
}
