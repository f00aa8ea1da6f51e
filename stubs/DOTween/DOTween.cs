// Stand-in for DOTween (DG.Tweening, Demigiant): tweens, sequences, eases and the shortcut extension
// methods the game calls. Tweens really run: the engine stand-in calls DOTween.Tick once per frame
// after all Update calls; start values are captured when a tween first runs, as DOTween does.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only these eases exist in this stub; DOTween's Ease enum also has others, such as the
    /// Elastic and Bounce families, so code that names them will not compile against this stub.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, OutCubic, InBack, OutBack, InOutBack }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also has the WorldAxisAdd and LocalAxisAdd rotate modes, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence() => Add(new Sequence());
        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        /// <summary>The frame hook: the engine calls it once per frame after all Update calls.</summary>
        public static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var t in tweens.ToArray())   // tweens made during this pass start next frame
            {
                if (!t.alive || t.parent != null) continue;
                try { t.Update(t.unscaled ? unscaledDeltaTime : deltaTime); }
                catch (Exception e) { Debug.LogWarning("DOTween: tween killed after an error: " + e); t.Kill(); }
            }
            tweens.RemoveAll(t => !t.alive || t.parent != null);
        }

        /// <summary>Kills the tweens of a target (not those nested in a sequence) and gives how many it killed.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.alive && t.parent == null && t is Tweener tw && ReferenceEquals(tw.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        /// <summary>Drops every tween (used between tests).</summary>
        public static void Clear() { foreach (var t in tweens.ToArray()) t.Kill(); tweens.Clear(); }

        internal static void Call(TweenCallback c)
        {
            if (c == null) return;
            try { c(); } catch (Exception e) { Debug.LogWarning("DOTween: callback error: " + e); }   // DOTween's safe mode
        }

        internal static float Eval(Ease e, float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            const float s = 1.70158f, s2 = s * 1.525f, h = MathF.PI / 2;
            switch (e)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * h);
                case Ease.OutSine: return MathF.Sin(t * h);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(MathF.PI * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2; return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                default: return t;
            }
        }
    }

    /// <summary>A tween or sequence. Its position runs over [0, duration * loops].</summary>
    public abstract class Tween
    {
        internal bool alive = true, playing = true, backwards, unscaled, autoKill = true, started, done;
        internal bool edge;   // sequences: callbacks at the current position have already fired
        internal Sequence parent;
        internal float duration, delay, waited, pos;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal int Loops => loops < 0 ? (parent == null ? int.MaxValue : 1) : Math.Max(1, loops);
        internal float Full => duration * Loops;

        internal abstract void Move(float target, bool callbacks);

        internal void Goto(float target, bool callbacks)
        {
            float full = Full;
            target = Math.Clamp(target, 0, full);
            Move(target, callbacks);
            if (!alive) return;
            pos = target;
            if (target < full) done = false;
            else if (!done) { done = true; DOTween.Call(onComplete); }
        }

        internal void Update(float dt)
        {
            if (!playing) return;
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
            }
            Goto(backwards ? pos - dt : pos + dt, true);
            if (!alive || !playing) return;
            if (!backwards && pos >= Full) { playing = false; if (autoKill) Kill(); }
            else if (backwards && pos <= 0) playing = false;
        }

        // DOTween's Kill is an extension that shrugs off a null tween (TweenExtensions.Kill below)
        internal void Kill(bool complete = false)
        {
            if (!alive) return;
            if (complete) Complete();
            alive = playing = false;
            OnKill();
        }

        internal virtual void OnKill() { }

        /// <summary>Jumps to the end (not for infinite loops) and fires OnComplete, not a sequence's inner callbacks.</summary>
        public void Complete()
        {
            if (!alive || loops < 0) return;
            Goto(Full, false);
            if (alive && parent == null) { playing = false; if (autoKill) Kill(); }
        }

        public bool IsPlaying() => alive && playing;
        public void PlayForward() => Play(false);
        public void PlayBackwards() => Play(true);

        internal void Play(bool back)
        {
            if (!alive) return;
            if (back != backwards) edge = false;   // the end we turn at fires its callbacks again
            backwards = back;
            playing = true;
        }
    }

    /// <summary>A tween on one target's value; the init function captures the start value and returns the setter of the eased fraction.</summary>
    public class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        readonly Func<Action<float>> init;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> init)
        {
            this.target = target; this.duration = duration; this.init = init;
            DOTween.Add(this);
        }

        internal override void Move(float p, bool callbacks)
        {
            if (target == null) { Kill(); return; }   // destroyed target: the tween dies quietly
            if (apply == null) { started = true; apply = init(); }
            float f = 1;
            if (duration > 0)
            {
                int i;
                if (p >= Full) i = Loops - 1;
                else { i = (int)(p / duration); f = p / duration - i; }
                if (loopType == LoopType.Yoyo && i % 2 == 1) f = 1 - f;
            }
            apply(DOTween.Eval(ease, f));
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float at; public Tween t; public TweenCallback cb; }
        readonly List<Item> items = new List<Item>();
        float lastAt, local;
        int loop;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);
        public Sequence AppendCallback(TweenCallback cb) => InsertCallback(duration, cb);
        public Sequence AppendInterval(float interval) { if (Open) { lastAt = duration; duration += interval; } return this; }

        // Like DOTween, a sequence takes no more items once it has started or died; the tween then runs on its own.
        bool Open => alive && !started;

        public Sequence Insert(float at, Tween t)
        {
            if (!Open || t == null || !t.alive || t.parent != null || t.started || t == this) return this;
            t.parent = this;
            at += t.delay;   // a nested tween's delay becomes its offset
            t.delay = 0;
            lastAt = at;
            Add(new Item { at = at, t = t });
            duration = Math.Max(duration, at + t.Full);
            return this;
        }

        public Sequence InsertCallback(float at, TweenCallback cb)
        {
            if (!Open) return this;
            lastAt = at;   // Join goes to the time of the last tween, callback or interval added
            Add(new Item { at = at, cb = cb });
            duration = Math.Max(duration, at);
            return this;
        }

        void Add(Item item) => items.Insert(items.FindLastIndex(i => i.at <= item.at) + 1, item);   // stable by time

        internal override void OnKill() { foreach (var i in items) i.t?.Kill(); }

        internal override void Move(float target, bool callbacks)
        {
            started = true;
            float d = duration;
            if (d <= 0) { Span(0, 0, callbacks); return; }
            while (alive)
            {
                float goal = target - loop * d;
                if (goal >= local)
                {
                    float nl = Math.Min(goal, d);
                    Span(Map(local), Map(nl), callbacks); local = nl;
                    if (goal <= d || loop + 1 >= Loops) break;
                    loop++; local = 0;
                    if (loopType == LoopType.Restart) Span(d, 0, false);   // rewind the nested tweens
                }
                else
                {
                    float nl = Math.Max(goal, 0);
                    Span(Map(local), Map(nl), callbacks); local = nl;
                    if (goal >= 0 || loop == 0) break;
                    loop--; local = d;
                    if (loopType == LoopType.Restart) Span(0, d, false);
                }
            }
        }

        float Map(float x)   // loop-local time -> timeline position (yoyo, then the sequence's ease)
        {
            float d = duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) x = d - x;
            return ease == Ease.Linear ? x : DOTween.Eval(ease, x / d) * d;
        }

        /// <summary>Moves the timeline from a to b: nested tweens go to their place, callbacks passed over fire.</summary>
        void Span(float a, float b, bool callbacks)
        {
            bool fwd = b >= a;
            float lo = Math.Min(a, b), hi = Math.Max(a, b);
            int n = items.Count;
            for (int k = 0; k < n && alive; k++)
            {
                var it = items[fwd ? k : n - 1 - k];
                if (it.cb != null)
                {
                    if (!callbacks) continue;
                    bool hit = fwd ? it.at > a && it.at <= b : it.at < a && it.at >= b;
                    if (hit || (!edge && it.at == a)) DOTween.Call(it.cb);
                }
                else if (it.t.alive && it.at <= hi && it.at + it.t.Full >= lo)
                    it.t.Goto(b - it.at, callbacks);
            }
            edge = callbacks;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.Kill(complete); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (!t.started) { t.loops = loops; t.loopType = loopType; }
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.Play(t.backwards); return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }

    /// <summary>The shortcuts src calls, on Transform, RectTransform, Graphic, CanvasGroup and AudioSource.</summary>
    public static class ShortcutExtensions
    {
        static Tweener Float(UnityEngine.Object o, Func<float> get, Action<float> set, float end, float d, bool snap = false) =>
            new Tweener(o, d, () =>
            {
                float s = get();
                return f => { float v = f == 1 ? end : s + (end - s) * f; set(snap ? MathF.Round(v) : v); };
            });

        static Tweener V2(UnityEngine.Object o, Func<Vector2> get, Action<Vector2> set, Vector2 end, float d, bool snap) =>
            new Tweener(o, d, () =>
            {
                Vector2 s = get();
                return f => { var v = f == 1 ? end : s + (end - s) * f; set(snap ? new Vector2(MathF.Round(v.x), MathF.Round(v.y)) : v); };
            });

        static Tweener V3(UnityEngine.Object o, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d, bool snap = false) =>
            new Tweener(o, d, () =>
            {
                Vector3 s = get();
                return f => { var v = f == 1 ? end : s + (end - s) * f; set(snap ? Round(v) : v); };
            });

        static Vector3 Round(Vector3 v) => new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z));

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // Fades (alpha only)
        public static Tweener DOFade(this Graphic g, float end, float d) =>
            Float(g, () => g.color.a, a => { var c = g.color; c.a = a; g.color = c; }, end, d);
        public static Tweener DOFade(this CanvasGroup g, float end, float d) => Float(g, () => g.alpha, a => g.alpha = a, end, d);
        public static Tweener DOFade(this AudioSource s, float end, float d) => Float(s, () => s.volume, v => s.volume = v, end, d);

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 end, float d, bool snapping = false) =>
            V3(t, () => t.position, v => t.position = v, end, d, snapping);
        public static Tweener DOMoveX(this Transform t, float end, float d, bool snapping = false) =>
            Float(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, end, d, snapping);
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float d, bool snapping = false) =>
            V3(t, () => t.localPosition, v => t.localPosition = v, end, d, snapping);
        public static Tweener DOLocalMoveX(this Transform t, float end, float d, bool snapping = false) =>
            Float(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, d, snapping);
        public static Tweener DOLocalMoveY(this Transform t, float end, float d, bool snapping = false) =>
            Float(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, d, snapping);
        public static Tweener DOScale(this Transform t, Vector3 end, float d) => V3(t, () => t.localScale, v => t.localScale = v, end, d);
        public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);

        /// <summary>Euler rotation: Fast takes the shortest way per axis, FastBeyond360 the full difference.</summary>
        public static Tweener DORotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) => Rotate(t, false, end, d, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float d, RotateMode mode = RotateMode.Fast) => Rotate(t, true, end, d, mode);

        static Tweener Rotate(Transform t, bool local, Vector3 end, float d, RotateMode mode) =>
            new Tweener(t, d, () =>
            {
                Vector3 s = local ? t.localEulerAngles : t.eulerAngles;
                Vector3 c = mode == RotateMode.Fast ? new Vector3(Shortest(s.x, end.x), Shortest(s.y, end.y), Shortest(s.z, end.z)) : end - s;
                return f =>
                {
                    var q = Quaternion.Euler(f == 1 && mode == RotateMode.FastBeyond360 ? end : s + c * f);
                    if (local) t.localRotation = q; else t.rotation = q;
                };
            });

        static float Shortest(float s, float e)
        {
            if (e > 360) e %= 360;
            float c = e - s;
            return MathF.Abs(c) > 180 ? (c > 0 ? c - 360 : c + 360) : c;
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion end, float d) =>
            new Tweener(t, d, () => { var s = t.rotation; return f => t.rotation = f == 1 ? end : Quaternion.Slerp(s, end, f); });

        /// <summary>Shakes localPosition in the x/y plane through vibrato waypoints per second, back to the start at the end.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            var tw = new Tweener(t, duration, () =>
            {
                Vector3 s = t.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                var pts = new Vector3[n + 1];
                // The random generator is seeded only with the waypoint count, so two shakes with
                // the same settings follow the same path, unlike DOTween, whose shakes differ from
                // call to call.
                var rnd = new System.Random(n);
                float ang = (float)rnd.NextDouble() * 360;
                for (int i = 1; i < n; i++)
                {
                    float m = strength * (fadeOut ? 1 - (float)i / n : 1), r = ang * MathF.PI / 180;
                    pts[i] = new Vector3(MathF.Cos(r) * m, MathF.Sin(r) * m, 0);
                    ang += 180 + ((float)rnd.NextDouble() * 2 - 1) * randomness;
                }
                return f =>
                {
                    float x = f * n;
                    int i = Math.Min((int)x, n - 1);
                    var v = s + pts[i] + (pts[i + 1] - pts[i]) * (x - i);
                    t.localPosition = f >= 1 ? s : snapping ? Round(v) : v;
                };
            });
            return tw.SetEase(Ease.Linear);
        }

        // RectTransform
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float d, bool snapping = false) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, d, snapping);
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float d, bool snapping = false) =>
            Float(t, () => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), end, d, snapping);
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float d, bool snapping = false) =>
            Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, d, snapping);
        public static Tweener DOAnchorMax(this RectTransform t, Vector2 end, float d, bool snapping = false) =>
            V2(t, () => t.anchorMax, v => t.anchorMax = v, end, d, snapping);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float d, bool snapping = false) =>
            V2(t, () => t.sizeDelta, v => t.sizeDelta = v, end, d, snapping);
    }
}
