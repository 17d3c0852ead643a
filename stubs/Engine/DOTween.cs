// Stand-in of the DOTween library (DG.Tweening): tweens advanced by the engine's frame loop with
// Time.deltaTime, starting the frame after they are made; eases, loops, callbacks and sequences.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart = 0,
        Yoyo = 1,
        Incremental = 2,
    }

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
    }

    public abstract class Tween
    {
        internal float m_duration;
        internal float m_delay;
        internal int m_loops = 1;
        internal LoopType m_loopType;
        internal Ease m_ease;
        internal float m_elapsed;
        internal bool m_started;
        internal bool m_playing = true;
        internal bool m_complete;
        internal bool m_killed;
        internal Sequence m_owner;
        internal int m_createdFrame;
        int m_loopIndex = -1;

        public object target;
        public bool autoKill = true;
        public TweenCallback onComplete;
        public TweenCallback onUpdate;
        public TweenCallback onKill;
        public TweenCallback onStart;
        public TweenCallback onStepComplete;

        internal Tween(float duration, Ease ease)
        {
            m_duration = Math.Max(0f, duration);
            m_ease = ease;
            m_createdFrame = Time.frameCount;
            DOTween.s_tweens.Add(this);
        }

        internal abstract void Startup();

        internal abstract void ApplyTime(float x, bool forward);

        internal virtual void OnNewLoop()
        {
        }

        // Delay plus all loops; an infinite loop counts once.
        internal float FullDuration
        {
            get { return m_delay + m_duration * Math.Max(1, m_loops); }
        }

        /// <summary>Puts the tween at p seconds after its delay: loops, direction, callbacks.</summary>
        internal void SetPosition(float p)
        {
            if (!m_started)
            {
                m_started = true;
                Startup();
                onStart?.Invoke();
            }
            int total = m_loops < 0 ? int.MaxValue : Math.Max(1, m_loops);
            bool done = false;
            int loop;
            float x;
            if (m_duration <= 0f)
            {
                loop = total == int.MaxValue ? 0 : total - 1;
                x = 0f;
                done = total != int.MaxValue;
            }
            else
            {
                loop = (int)Math.Min(int.MaxValue - 1, Math.Floor((p + 1e-5f) / m_duration));
                x = p - loop * m_duration;
                if (m_loops >= 0 && loop >= total)
                {
                    done = true;
                    loop = total - 1;
                    x = m_duration;
                }
                x = Math.Max(0f, Math.Min(x, m_duration));
            }
            if (loop != m_loopIndex)
            {
                if (m_loopIndex >= 0)
                {
                    onStepComplete?.Invoke();
                }
                m_loopIndex = loop;
                OnNewLoop();
            }
            bool forward = m_loopType != LoopType.Yoyo || loop % 2 == 0;
            if (m_duration <= 0f)
            {
                ApplyTime(0f, forward);
            }
            else
            {
                ApplyTime(forward ? x : m_duration - x, forward);
            }
            onUpdate?.Invoke();
            if (done && !m_complete)
            {
                m_complete = true;
                onComplete?.Invoke();
            }
        }

        internal void Advance(float dt)
        {
            if (m_killed || !m_playing || m_complete)
            {
                return;
            }
            m_elapsed += dt;
            if (m_elapsed < m_delay)
            {
                return;
            }
            SetPosition(m_elapsed - m_delay);
            if (m_complete && autoKill)
            {
                KillTween(false);
            }
        }

        internal float Eased(float x)
        {
            return m_duration <= 0f ? 1f : EaseFunctions.Evaluate(m_ease, x / m_duration);
        }

        // ---- control, called through TweenExtensions ----

        internal void KillTween(bool complete)
        {
            if (m_killed || m_owner != null)
            {
                return;
            }
            if (complete && !m_complete && m_loops >= 0)
            {
                SetPosition(FullDuration - m_delay);
            }
            m_killed = true;
            DOTween.s_tweens.Remove(this);
            onKill?.Invoke();
        }

        internal void PlayTween()
        {
            m_playing = true;
        }

        internal void PauseTween()
        {
            m_playing = false;
        }

        internal void TogglePauseTween()
        {
            m_playing = !m_playing;
        }

        internal void RestartTween(bool includeDelay)
        {
            if (m_killed)
            {
                return;
            }
            m_complete = false;
            m_elapsed = includeDelay ? 0f : m_delay;
            m_loopIndex = -1;
            if (m_started)
            {
                SetPosition(0f);
            }
            m_playing = true;
        }

        internal void CompleteTween()
        {
            if (!m_killed && !m_complete && m_loops >= 0)
            {
                m_elapsed = FullDuration;
                SetPosition(FullDuration - m_delay);
                if (autoKill)
                {
                    KillTween(false);
                }
            }
        }

        internal void GotoTween(float to, bool andPlay)
        {
            if (m_killed)
            {
                return;
            }
            m_complete = false;
            m_elapsed = m_delay + to;
            SetPosition(to);
            m_playing = andPlay;
        }

        internal bool IsPlayingTween()
        {
            return !m_killed && m_playing && !m_complete;
        }
    }

    public sealed class Tweener : Tween
    {
        internal Action m_startup;
        internal Action<float> m_apply;

        internal Tweener(float duration) : base(duration, DOTween.defaultEaseType)
        {
        }

        internal override void Startup()
        {
            m_startup?.Invoke();
        }

        internal override void ApplyTime(float x, bool forward)
        {
            m_apply?.Invoke(Eased(x));
        }
    }

    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float position;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_lastAppend;

        internal Sequence() : base(0f, Ease.Linear)
        {
        }

        void Add(float position, Tween t)
        {
            if (t == null)
            {
                return;
            }
            DOTween.s_tweens.Remove(t);
            t.m_owner = this;
            m_items.Add(new Item { position = position, tween = t });
            m_items.Sort((a, b) => a.position.CompareTo(b.position));
            m_duration = Math.Max(m_duration, position + t.FullDuration);
        }

        public Sequence Append(Tween t)
        {
            m_lastAppend = m_duration;
            Add(m_duration, t);
            return this;
        }

        /// <summary>
        /// Join starts t where the last Append began, whatever was added since; the library joins
        /// at the position of the last tween, callback or interval added, so after an Insert or
        /// AppendInterval the two give different timings.
        /// </summary>
        public Sequence Join(Tween t)
        {
            Add(m_lastAppend, t);
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            Add(atPosition, t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(m_duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            if (callback != null)
            {
                m_items.Add(new Item { position = atPosition, callback = callback });
                m_items.Sort((a, b) => a.position.CompareTo(b.position));
                m_duration = Math.Max(m_duration, atPosition);
            }
            return this;
        }

        internal override void Startup()
        {
        }

        internal override void OnNewLoop()
        {
            foreach (Item i in m_items)
            {
                i.fired = false;
            }
        }

        /// <summary>
        /// The sequence's own ease is never read: x is the raw time, so SetEase on a Sequence
        /// changes nothing here, while the library eases the whole sequence timeline with it.
        /// </summary>
        internal override void ApplyTime(float x, bool forward)
        {
            foreach (Item i in m_items.ToArray())
            {
                if (i.callback != null)
                {
                    if (forward && !i.fired && x + 1e-4f >= i.position)
                    {
                        i.fired = true;
                        i.callback();
                    }
                    continue;
                }
                float local = x - i.position - i.tween.m_delay;
                if (local < -1e-4f && !i.tween.m_started)
                {
                    continue;
                }
                if (i.tween.m_complete && local >= i.tween.FullDuration - i.tween.m_delay)
                {
                    continue;
                }
                if (local < 0f && i.tween.m_complete)
                {
                    i.tween.m_complete = false;
                }
                i.tween.SetPosition(Math.Max(0f, local));
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_tweens = new List<Tween>();

        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>Advances every playing tween by dt, except those made during the current frame (the frame loop calls it).</summary>
        internal static void Step(float dt)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_createdFrame == Time.frameCount || t.m_killed || t.m_owner != null)
                {
                    continue;
                }
                // As the library's safe mode: a tween whose target object is destroyed, or whose
                // setter or callback throws, is killed and the frame goes on.
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.KillTween(false);
                    continue;
                }
                try
                {
                    t.Advance(dt);
                }
                catch (Exception e)
                {
                    Debug.LogWarning("DOTween: a tween was killed after an error: " + e);
                    t.KillTween(false);
                }
            }
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.m_owner == null && t.target != null && t.target.Equals(targetOrId))
                {
                    t.KillTween(complete);
                    n++;
                }
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            Tween[] all = s_tweens.ToArray();
            foreach (Tween t in all)
            {
                if (t.m_owner == null)
                {
                    t.KillTween(complete);
                }
            }
            s_tweens.Clear();
            return all.Length;
        }

        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in s_tweens)
            {
                if (t.m_owner == null && t.target != null && t.target.Equals(targetOrId) && t.IsPlaying())
                {
                    return true;
                }
            }
            return false;
        }

        internal static Tweener Make<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            Tweener t = new Tweener(duration);
            T start = default(T);
            t.m_startup = () => start = getter();
            t.m_apply = f => setter(lerp(start, endValue, f));
            return t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * f));
        }

        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f);
        }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Make(getter, setter, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Tweener t = new Tweener(duration);
            float start = 0f;
            t.m_startup = () => start = getter().a;
            t.m_apply = f =>
            {
                Color c = getter();
                c.a = start + (endValue - start) * f;
                setter(c);
            };
            return t;
        }
    }

    /// <summary>Control of a tween; a null or killed tween is ignored, as the library does.</summary>
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.KillTween(complete);
        }

        public static void Play(this Tween t)
        {
            t?.PlayTween();
        }

        public static void Pause(this Tween t)
        {
            t?.PauseTween();
        }

        public static void TogglePause(this Tween t)
        {
            t?.TogglePauseTween();
        }

        public static void Restart(this Tween t, bool includeDelay = true)
        {
            t?.RestartTween(includeDelay);
        }

        public static void Complete(this Tween t)
        {
            t?.CompleteTween();
        }

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            t?.GotoTween(to, andPlay);
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.IsPlayingTween();
        }

        public static bool IsActive(this Tween t)
        {
            return t != null && !t.m_killed;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.m_complete;
        }

        /// <summary>
        /// With infinite loops (m_loops of -1) this gives one loop's length, since Math.Max(1, -1)
        /// is 1; the library returns infinity when loops are included.
        /// </summary>
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0f : (includeLoops ? t.m_duration * Math.Max(1, t.m_loops) : t.m_duration);
        }

        /// <summary>
        /// includeLoops is ignored: the time since the delay counts all loops, while the library
        /// with includeLoops false gives only the time within the current loop.
        /// </summary>
        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            return t == null ? 0f : Math.Max(0f, t.m_elapsed - t.m_delay);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.m_ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.m_loops = loops == 0 ? 1 : loops;
            t.m_loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.m_delay = Math.Max(0f, delay);
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }

    /// <summary>The shortcuts on engine objects; their tweens have the object as target.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored; in the library it rounds every value set to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
        }

        /// <summary>
        /// snapping is ignored here as in DOMove, unlike the library, which rounds values to
        /// integers.
        /// </summary>
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }

    /// <summary>The shortcuts on the engine's UI components; their tweens have the component as target.</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToAlpha(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.To(() => target.color, x => target.color = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration).SetTarget(target);
        }
    }

    static class EaseFunctions
    {
        const double Pi = Math.PI;

        internal static float Evaluate(Ease ease, float t)
        {
            double x = Math.Max(0.0, Math.Min(1.0, t));
            return (float)Value(ease, x);
        }

        static double Value(Ease ease, double x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1 - Math.Cos(x * Pi / 2);
                case Ease.OutSine: return Math.Sin(x * Pi / 2);
                case Ease.InOutSine: return -(Math.Cos(Pi * x) - 1) / 2;
                case Ease.InQuad: return x * x;
                case Ease.InOutQuad: return x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2;
                case Ease.InCubic: return x * x * x;
                case Ease.OutCubic: return 1 - Math.Pow(1 - x, 3);
                case Ease.InOutCubic: return x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2;
                case Ease.InQuart: return Math.Pow(x, 4);
                case Ease.OutQuart: return 1 - Math.Pow(1 - x, 4);
                case Ease.InOutQuart: return x < 0.5 ? 8 * Math.Pow(x, 4) : 1 - Math.Pow(-2 * x + 2, 4) / 2;
                case Ease.InQuint: return Math.Pow(x, 5);
                case Ease.OutQuint: return 1 - Math.Pow(1 - x, 5);
                case Ease.InOutQuint: return x < 0.5 ? 16 * Math.Pow(x, 5) : 1 - Math.Pow(-2 * x + 2, 5) / 2;
                case Ease.InExpo: return x <= 0 ? 0 : Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x >= 1 ? 1 : 1 - Math.Pow(2, -10 * x);
                case Ease.InOutExpo:
                    if (x <= 0 || x >= 1)
                    {
                        return x;
                    }
                    return x < 0.5 ? Math.Pow(2, 20 * x - 10) / 2 : (2 - Math.Pow(2, -20 * x + 10)) / 2;
                case Ease.InCirc: return 1 - Math.Sqrt(1 - x * x);
                case Ease.OutCirc: return Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc: return x < 0.5 ? (1 - Math.Sqrt(1 - 4 * x * x)) / 2 : (Math.Sqrt(1 - Math.Pow(-2 * x + 2, 2)) + 1) / 2;
                case Ease.InElastic:
                    if (x <= 0 || x >= 1)
                    {
                        return x;
                    }
                    return -Math.Pow(2, 10 * x - 10) * Math.Sin((x * 10 - 10.75) * (2 * Pi / 3));
                case Ease.OutElastic:
                    if (x <= 0 || x >= 1)
                    {
                        return x;
                    }
                    return Math.Pow(2, -10 * x) * Math.Sin((x * 10 - 0.75) * (2 * Pi / 3)) + 1;
                case Ease.InOutElastic:
                    if (x <= 0 || x >= 1)
                    {
                        return x;
                    }
                    double c5 = 2 * Pi / 4.5;
                    return x < 0.5
                        ? -(Math.Pow(2, 20 * x - 10) * Math.Sin((20 * x - 11.125) * c5)) / 2
                        : Math.Pow(2, -20 * x + 10) * Math.Sin((20 * x - 11.125) * c5) / 2 + 1;
                case Ease.InBack: return 2.70158 * x * x * x - 1.70158 * x * x;
                case Ease.OutBack: return 1 + 2.70158 * Math.Pow(x - 1, 3) + 1.70158 * Math.Pow(x - 1, 2);
                case Ease.InOutBack:
                {
                    double c2 = 1.70158 * 1.525;
                    return x < 0.5
                        ? Math.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2) / 2
                        : (Math.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2;
                }
                case Ease.InBounce: return 1 - OutBounce(1 - x);
                case Ease.OutBounce: return OutBounce(x);
                case Ease.InOutBounce: return x < 0.5 ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
                default: return 1 - (1 - x) * (1 - x);
            }
        }

        static double OutBounce(double x)
        {
            const double n = 7.5625;
            const double d = 2.75;
            if (x < 1 / d)
            {
                return n * x * x;
            }
            if (x < 2 / d)
            {
                x -= 1.5 / d;
                return n * x * x + 0.75;
            }
            if (x < 2.5 / d)
            {
                x -= 2.25 / d;
                return n * x * x + 0.9375;
            }
            x -= 2.625 / d;
            return n * x * x + 0.984375;
        }
    }
}
