// Small stand-in for the DOTween tweening library (DG.Tweening) that does the real tween work in the stub engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only these nine eases exist here, far fewer than DOTween has; Eval treats OutQuad and any
    /// value it lacks as OutQuad.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        OutQuad,
        InBack,
        OutBack,
        InOutBack,
        OutElastic
    }

    public abstract class Tween
    {
        internal object id;
        internal UnityEngine.Object target;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, done;
        internal bool unscaled, begun, dead;
        internal float dur, pos;
        internal TweenCallback onComplete, onStep;

        // Begin reads start values; Goto shows time t (0..dur) of the loop.
        internal abstract void Begin();
        internal abstract void Goto(float t);

        internal virtual bool Lost() => (object)target != null && target == null;

        internal void Start()
        {
            if (!begun)
            {
                begun = true;
                Begin();
            }
        }

        // True once all loops are done or killed.
        internal bool Step(float dt)
        {
            Start();
            pos += dt;
            while (pos >= dur)
            {
                Goto(dur);
                done++;
                onStep?.Invoke();
                if (dead || Lost()) return true;
                if (dur <= 0 || loops > 0 && done >= loops)
                {
                    onComplete?.Invoke();
                    return true;
                }
                pos -= dur;
            }
            Goto(pos);
            return false;
        }

        public void Kill(bool complete = false)
        {
            if (dead) return;
            dead = true;
            DOTween.live.Remove(this);
            if (complete)
            {
                Start();
                Goto(dur);
                onComplete?.Invoke();
            }
        }

        internal float Eval(float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1, hp = MathF.PI / 2;
            float u = t - 1, a = 2 * t, b = a - 2;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - MathF.Cos(t * hp);
                case Ease.OutSine: return MathF.Sin(t * hp);
                case Ease.InOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case Ease.InBack: return t * t * (c3 * t - c1);
                case Ease.OutBack: return 1 + u * u * (c3 * u + c1);
                case Ease.InOutBack: return t < 0.5f ? a * a * ((c2 + 1) * a - c2) / 2 : (b * b * ((c2 + 1) * b + c2) + 2) / 2;
                case Ease.OutElastic: return MathF.Pow(2, -10 * t) * MathF.Sin((t * 10 - 0.75f) * (2 * MathF.PI / 3)) + 1;
                default: return t * (2 - t);
            }
        }
    }

    public sealed class Tweener : Tween
    {
        // init reads start values, returns a setter of eased 0..1 progress.
        internal Func<Action<float>> init;
        Action<float> set;

        internal override void Begin() => set = init();
        internal override void Goto(float t) => set(t <= 0 ? 0 : t >= dur ? 1 : Eval(t / dur));
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int idx;
        float last;

        public Sequence Append(Tween t)
        {
            DOTween.live.Remove(t);
            items.Add(t);
            dur += t.dur;
            return this;
        }

        internal override void Begin() => idx = 0;

        internal override bool Lost() => items.Exists(c => c.Lost());

        internal override void Goto(float t)
        {
            if (t < last) idx = 0;
            last = t;
            float s = 0;
            for (int i = 0; i < items.Count && t >= s; i++)
            {
                Tween c = items[i];
                if (i >= idx)
                {
                    c.Start();
                    c.Goto(Math.Min(t - s, c.dur));
                    if (t < s + c.dur) break;
                    idx = i + 1;
                }
                s += c.dur;
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween
        {
            live.Add(t);
            return t;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => ShortcutExtensions.Go(null, duration, endValue, getter.Invoke, setter.Invoke);

        /// <summary>
        /// Matches only a tween's id and returns nothing, whereas DOTween's Kill also matches a
        /// tween's target and returns how many it killed.
        /// </summary>
        public static void Kill(object id) => live.FindAll(t => Equals(t.id, id)).ForEach(t => t.Kill());

        // Called by the engine once a frame, after LateUpdate. A tween that fails is logged and killed.
        internal static void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                try
                {
                    if (!t.dead && (t.Lost() || t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime))) t.Kill();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    t.Kill();
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        static T Do<T>(T t, Action<T> a) where T : Tween
        {
            a(t);
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween => Do(t, x => x.id = id);
        public static T SetEase<T>(this T t, Ease e) where T : Tween => Do(t, x => x.ease = e);
        public static T SetLoops<T>(this T t, int loops) where T : Tween => Do(t, x => x.loops = loops == 0 ? 1 : loops);
        public static T SetUpdate<T>(this T t, bool unscaled) where T : Tween => Do(t, x => x.unscaled = unscaled);
        public static T OnComplete<T>(this T t, TweenCallback cb) where T : Tween => Do(t, x => x.onComplete = cb);
        public static T OnStepComplete<T>(this T t, TweenCallback cb) where T : Tween => Do(t, x => x.onStep = cb);
    }

    public static class ShortcutExtensions
    {
        static Tweener Go(Transform t, float d, Func<Action<float>> init) => DOTween.Add(new Tweener { target = t, dur = d, init = init });

        internal static Tweener Go(Transform t, float d, float to, Func<float> get, Action<float> set)
            => Go(t, d, () =>
            {
                float a = get();
                return p => set(a + (to - a) * p);
            });

        public static Tweener DOLocalMoveX(this Transform t, float to, float d)
            => Go(t, d, to, () => t.localPosition.x, x => t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z));

        public static Tweener DOLocalMoveY(this Transform t, float to, float d)
            => Go(t, d, to, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z));

        public static Tweener DOMoveX(this Transform t, float to, float d)
            => Go(t, d, to, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z));

        public static Tweener DOScale(this Transform t, float to, float d) => DOScale(t, new Vector3(to, to, to), d);

        public static Tweener DOScale(this Transform t, Vector3 to, float d)
            => Go(t, d, () =>
            {
                Vector3 a = t.localScale;
                return p => t.localScale = a + (to - a) * p;
            });

        // Turns each axis the shortest way round.
        public static Tweener DORotate(this Transform t, Vector3 to, float d)
            => Go(t, d, () =>
            {
                Vector3 a = t.rotation.eulerAngles, r = new Vector3(Turn(a.x, to.x), Turn(a.y, to.y), Turn(a.z, to.z));
                return p =>
                {
                    Vector3 v = a + r * p;
                    t.rotation = Quaternion.Euler(v.x, v.y, v.z);
                };
            });

        static float Turn(float a, float b)
        {
            float d = (b - a) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        // Random x/y offsets of localPosition, fading out, back to the start at the end.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => Go(t, duration, () =>
            {
                Vector3 a = t.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                var o = new Vector3[n + 1];
                float r = UnityEngine.Random.Range(0f, 7f);
                for (int i = 1; i < n; i++)
                {
                    r += (180 + UnityEngine.Random.Range(-randomness, randomness)) * MathF.PI / 180;
                    o[i] = new Vector3(MathF.Cos(r), MathF.Sin(r), 0) * (fadeOut ? strength * (n - i) / n : strength);
                }
                return p =>
                {
                    float f = Math.Clamp(p, 0, 1) * n;
                    int i = Math.Min((int)f, n - 1);
                    Vector3 v = a + o[i] + (o[i + 1] - o[i]) * (f - i);
                    t.localPosition = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
                };
            });
    }
}
