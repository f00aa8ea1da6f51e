// Stand-in for Unity's 2D physics as the game uses it (Physics2D.Raycast against BoxCollider2D, trigger
// messages), and for audio, particles and animators, which play nothing here.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        /// <summary>
        /// In this stub the base collider never holds a point, so only BoxCollider2D can be hit;
        /// Unity tests each collider's own shape.
        /// </summary>
        public virtual bool OverlapPoint(Vector2 p) => false;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(100, 100);
        // The box in the object's local space, tested through its transform.
        public override bool OverlapPoint(Vector2 p)
        {
            var local = (Vector2)transform.InverseTransformPoint(p) - offset;
            return System.Math.Abs(local.x) <= size.x / 2 && System.Math.Abs(local.y) <= size.y / 2;
        }
        internal Vector2[] Corners()
        {
            var h = size / 2;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(-h.x, h.y), new Vector2(h.x, h.y), new Vector2(h.x, -h.y) }
                .Select(c => (Vector2)transform.TransformPoint(c + offset)).ToArray();
        }
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public bool simulated = true;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider;
    }

    public static class Physics2D
    {
        /// <summary>A ray along the screen plane is tested at its origin: the topmost enabled collider holding the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
        {
            // In this stub direction, distance and layerMask are ignored, and the result is the
            // last enabled collider over the origin; Unity casts along the direction and returns
            // the first hit within distance on the masked layers.
            var hit = Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>())
                .Where(c => c.enabled && c.OverlapPoint(origin)).LastOrDefault();
            return new RaycastHit2D { collider = hit, point = origin };
        }
        public static Collider2D OverlapPoint(Vector2 p) => Raycast(p, Vector2.zero).collider;

        static System.Collections.Generic.HashSet<(Collider2D, Collider2D)> touching = new System.Collections.Generic.HashSet<(Collider2D, Collider2D)>();
        /// <summary>The frame's physics step: boxes that start to overlap, one of them a trigger and one of them
        /// on an object with a simulated Rigidbody2D, get OnTriggerEnter2D (and OnTriggerExit2D when they part).</summary>
        internal static void Simulate()
        {
            var all = Host.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>()).Where(c => c.enabled).ToList();
            bool Body(Collider2D c) => c.GetComponent<Rigidbody2D>() is Rigidbody2D r && r.simulated;
            var now = new System.Collections.Generic.HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && (Body(all[i]) || Body(all[j])) && Overlap(all[i].Corners(), all[j].Corners()))
                        now.Add((all[i], all[j]));
            var before = touching;
            touching = now;
            foreach (var (a, b) in now.Where(p => !before.Contains(p)).ToList()) { Host.Send(a.gameObject, "OnTriggerEnter2D", b, false); Host.Send(b.gameObject, "OnTriggerEnter2D", a, false); }
            foreach (var (a, b) in before.Where(p => !now.Contains(p) && p.Item1 && p.Item2).ToList()) { Host.Send(a.gameObject, "OnTriggerExit2D", b, false); Host.Send(b.gameObject, "OnTriggerExit2D", a, false); }
        }

        // Separating axes of two convex quads.
        static bool Overlap(Vector2[] p, Vector2[] q)
        {
            foreach (var poly in new[] { p, q })
                for (int i = 0; i < 4; i++)
                {
                    var e = poly[(i + 1) % 4] - poly[i];
                    var n = new Vector2(-e.y, e.x);
                    float pMin = p.Min(v => Vector2.Dot(v, n)), pMax = p.Max(v => Vector2.Dot(v, n));
                    float qMin = q.Min(v => Vector2.Dot(v, n)), qMax = q.Max(v => Vector2.Dot(v, n));
                    if (pMax < qMin || qMax < pMin) return false;
                }
            return true;
        }
    }

    public class AudioListener : Behaviour { public static float volume = 1; public static bool pause; }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake, ignoreListenerVolume, ignoreListenerPause;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Here isPlaying stays true until Stop or Pause, because no clip runs to its end; in Unity
        /// it turns false when a non-looping clip finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = true;
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
    }
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
    public class Animator : Behaviour
    {
        public float speed = 1;
        public void Play(string state) { }
        public void SetBool(string name, bool v) { }
    }
}
