// Stand-in for the Unity engine (UnityEngine): ParticleSystem state and the particle collision messages of Emit.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Particle system: play state, and emitted particles that reach colliders along transform.right.</summary>
    public class ParticleSystem : Component
    {
        internal float startSpeedValue = 5f;
        internal float startLifetimeValue = 1f;
        [System.NonSerialized] bool playing;

        static readonly List<KeyValuePair<ParticleSystem, Collider2D>> pending = new List<KeyValuePair<ParticleSystem, Collider2D>>();

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; }
        public void Stop() { playing = false; }

        /// <summary>Emits at once; the first solid collider ahead within startSpeed * startLifetime gets a particle collision this frame.</summary>
        public void Emit(int n)
        {
            if (n <= 0 || gameObject.isAsset || !gameObject.activeInHierarchy) return;
            Vector3 dir = transform.right;
            float range = startSpeedValue * startLifetimeValue;
            foreach (var hit in Physics2D.RaycastAll(transform.position, new Vector2(dir.x, dir.y), range, Physics2D.AllLayers))
            {
                // Particles born inside a collider don't collide with it; triggers don't stop them.
                if (hit.distance == 0f || hit.collider.isTrigger) continue;
                var entry = new KeyValuePair<ParticleSystem, Collider2D>(this, hit.collider);
                if (!pending.Contains(entry)) pending.Add(entry);
                break;
            }
        }

        /// <summary>Once a frame: OnParticleCollision to the system's object and to the object hit.</summary>
        internal static void AfterUpdate()
        {
            var list = pending.ToArray();
            pending.Clear();
            foreach (var p in list)
            {
                if (p.Key == null || p.Value == null || !p.Key.gameObject.activeInHierarchy) continue;
                p.Key.gameObject.SendMessage("OnParticleCollision", p.Value.gameObject, SendMessageOptions.DontRequireReceiver);
                if (p.Value != null && p.Key != null && p.Value.gameObject.activeInHierarchy)
                    p.Value.gameObject.SendMessage("OnParticleCollision", p.Key.gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
