// Stand-in for DOTween (DG.Tweening): DOText, DOFade and DORotate make tweens that run on the
// engine's game time. After delay + duration x loops the end value is applied (a From tween ends
// at the value it started from) and OnComplete is called. Tweens whose target is destroyed are
// dropped. DOTweenAnimation is a bare component. Not DOTween's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuart, OutQuart, InOutQuart }

    public class Tween
    {
        internal double startTime;
        internal float delay, duration;
        internal int loops = 1;
        internal bool isFrom;
        internal UnityEngine.Object target;
        internal Action applyEnd;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public class DOTweenAnimation : MonoBehaviour { }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action applyEnd)
        {
            Tweener t = new Tweener { startTime = StandIn.Engine.time, duration = duration, target = target, applyEnd = applyEnd };
            running.Add(t);
            return t;
        }

        internal static void KillAll() { running.Clear(); }

        /// <summary>Ends every tween that is due at this game time.</summary>
        internal static void Step(double time)
        {
            foreach (Tween t in running.ToArray())
            {
                if (t.target != null && t.target.destroyed)
                {
                    running.Remove(t);
                    continue;
                }
                if (t.loops < 0 || time + 1e-9 < t.startTime + t.delay + t.duration * t.loops) continue;
                running.Remove(t);
                try
                {
                    if (!t.isFrom) t.applyEnd();
                    if (t.onComplete != null) t.onComplete();
                }
                catch (Exception e) { StandIn.Engine.Report(e); }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Tweener From(this Tweener t) { t.isFrom = true; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return DOTween.Add(target, duration, () => target.text = endValue);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(target, duration, () => target.color = new Color(target.color.r, target.color.g, target.color.b, endValue));
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, duration, () => target.eulerAngles = endValue);
        }
    }
}
