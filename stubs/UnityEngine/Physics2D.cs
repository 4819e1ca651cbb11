// Stand-in for the Unity engine (UnityEngine): Physics2D queries and the fixed-step 2D simulation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>2D queries (raycasts, circle casts) and the per-step body motion, contacts and trigger messages.</summary>
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;

        const float contactTolerance = 0.01f;
        const float friction = 0.4f;
        static readonly HashSet<long> ignoredLayerPairs = new HashSet<long>();
        static HashSet<long> triggerPairs = new HashSet<long>();
        static HashSet<long> contactPairs = new HashSet<long>();
        static List<KeyValuePair<Collider2D, Collider2D>> oldTriggerOrder = new List<KeyValuePair<Collider2D, Collider2D>>();

#pragma warning disable CA2255
        [System.Runtime.CompilerServices.ModuleInitializer]
#pragma warning restore CA2255
        internal static void Register()
        {
            Host.physicsStep += Step;
            Host.physicsStep += Rigidbody.StepAll;
            Host.afterUpdate += ParticleSystem.AfterUpdate;
        }

        /// <summary>Enabled colliders of active scene objects, in creation order.</summary>
        internal static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = SceneComponents<Collider2D>.Live();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            long key = LayerKey(layer1, layer2);
            if (ignore) ignoredLayerPairs.Add(key); else ignoredLayerPairs.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayerPairs.Contains(LayerKey(layer1, layer2)); }

        static long LayerKey(int a, int b) { return a < b ? ((long)a << 32) | (uint)b : ((long)b << 32) | (uint)a; }

        static bool LayersCollide(Collider2D a, Collider2D b)
        {
            return ignoredLayerPairs.Count == 0 || !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        static bool InMask(Collider2D c, int layerMask) { return (layerMask & (1 << c.gameObject.layer)) != 0; }

        /// <summary>The nearest collider along the ray (ties: the first created).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            if (direction.sqrMagnitude == 0f) return best;
            Vector2 d = direction.normalized;
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                float t;
                Vector2 n;
                if (!c.Cast(origin, d, best.collider != null ? best.distance : distance, out t, out n)) continue;
                if (best.collider != null && t >= best.distance) continue;
                best = new RaycastHit2D
                {
                    collider = c, normal = n, distance = t
                };
            }
            return best;
        }

        /// <summary>Every collider along the ray, nearest first (ties in creation order).</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude == 0f) return hits.ToArray();
            Vector2 d = direction.normalized;
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                float t;
                Vector2 n;
                if (!c.Cast(origin, d, distance, out t, out n)) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c, normal = n, distance = t
                });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Colliders touched by a circle moved along direction; distance 0 gives every collider overlapping the circle.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 d = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            // An infinite distance becomes 1000 units, and the circle is tested only at points a
            // step apart (the largest of half the radius, 0.05 and a hundredth of the distance).
            // Hits are therefore reported at sample distances, and a collider thinner than a step
            // can be passed over. Unity's CircleCastAll sweeps the circle continuously.
            if (float.IsInfinity(distance)) distance = 1000f;
            float step = Mathf.Max(Mathf.Max(radius * 0.5f, 0.05f), distance / 100f);
            foreach (var c in LiveColliders())
            {
                if (!InMask(c, layerMask) || (c.isTrigger && !queriesHitTriggers)) continue;
                for (float t = 0f; ; t = Mathf.Min(t + step, distance))
                {
                    Vector2 p = origin + d * t;
                    if (c.Distance(p) <= radius)
                    {
                        Vector2 toward = ClosestPoint(c, p) - p;
                        Vector2 n = toward.sqrMagnitude > 0f ? -toward.normalized : -d;
                        hits.Add(new RaycastHit2D
                        {
                            collider = c, normal = n, distance = t
                        });
                        break;
                    }
                    if (t >= distance) break;
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static Vector2 ClosestPoint(Collider2D c, Vector2 p)
        {
            var circle = c as CircleCollider2D;
            if (circle != null)
            {
                Vector2 away = p - circle.WorldCenter();
                return away.magnitude <= circle.WorldRadius() ? p : circle.WorldCenter() + away.normalized * circle.WorldRadius();
            }
            Vector2 min, max;
            c.GetBox(out min, out max);
            return new Vector2(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y));
        }

        /// <summary>One fixed step: move bodies, then send collision and trigger messages.</summary>
        internal static void Step(float dt)
        {
            List<Collider2D> cols = LiveColliders();
            var bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            foreach (var c in cols)
            {
                Rigidbody2D rb = c.attachedRigidbody;
                bodyOf[c] = rb != null && rb.simulated ? rb : null;
            }
            foreach (var rb in SceneComponents<Rigidbody2D>.Live())
            {
                if (rb.destroyed || !rb.simulated || !rb.gameObject.activeInHierarchy) continue;
                MoveBody(rb, dt, cols, bodyOf);
            }

            // Contacts: dynamic bodies' solid colliders touching other solid colliders.
            var contacts = new List<KeyValuePair<Collider2D, Collider2D>>();
            var contactSet = new HashSet<long>();
            foreach (var a in cols)
            {
                Rigidbody2D ra = bodyOf[a];
                if (a.isTrigger || ra == null || ra.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (var b in cols)
                {
                    if (b.isTrigger || bodyOf[b] == ra || !LayersCollide(a, b)) continue;
                    var pair = Pair(a, b);
                    if (!contactSet.Contains(Key(pair)) && Collider2D.Touch(a, b, contactTolerance)) { contactSet.Add(Key(pair)); contacts.Add(pair); }
                }
            }

            // Triggers: a trigger overlapping another collider when one of them has a body.
            var triggers = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < cols.Count; i++)
            {
                Collider2D a = cols[i];
                Rigidbody2D ra = bodyOf[a];
                if (ra == null || ra.bodyType == RigidbodyType2D.Static) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider2D b = cols[j];
                    Rigidbody2D rb = bodyOf[b];
                    bool bMoves = rb != null && rb.bodyType != RigidbodyType2D.Static;
                    if ((!a.isTrigger && !b.isTrigger) || ra == rb || (bMoves && j < i)) continue;
                    if (a.gameObject == b.gameObject || !LayersCollide(a, b)) continue;
                    if (Collider2D.Touch(a, b, contactTolerance)) triggers.Add(Pair(a, b));
                }
            }

            var oldContacts = contactPairs;
            var oldTriggers = triggerPairs;
            contactPairs = contactSet;
            triggerPairs = new HashSet<long>(triggers.Select(Key));
            // Only OnCollisionEnter2D is raised, for pairs that were not touching last step;
            // continuing or ended contacts send nothing, whereas Unity also sends
            // OnCollisionStay2D and OnCollisionExit2D.
            foreach (var p in contacts)
                if (!oldContacts.Contains(Key(p))) SendCollision(p.Key, p.Value, "OnCollisionEnter2D");
            foreach (var p in oldTriggerOrder)
                if (!triggerPairs.Contains(Key(p))) SendTrigger(p.Key, p.Value, "OnTriggerExit2D");
            oldTriggerOrder = triggers;
            foreach (var p in triggers)
                SendTrigger(p.Key, p.Value, oldTriggers.Contains(Key(p)) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
        }

        static KeyValuePair<Collider2D, Collider2D> Pair(Collider2D a, Collider2D b)
        {
            return a.GetInstanceID() < b.GetInstanceID() ? new KeyValuePair<Collider2D, Collider2D>(a, b) : new KeyValuePair<Collider2D, Collider2D>(b, a);
        }

        static long Key(KeyValuePair<Collider2D, Collider2D> p) { return ((long)p.Key.GetInstanceID() << 32) | (uint)p.Value.GetInstanceID(); }

        static void Send(Collider2D receiver, string message, object arg)
        {
            if (receiver == null || !receiver.gameObject.activeInHierarchy) return;
            receiver.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != receiver.gameObject && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void SendTrigger(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void SendCollision(Collider2D a, Collider2D b, string message)
        {
            if (a == null || b == null) return;
            Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
            Send(a, message, new Collision2D { collider = b, rigidbody = rb });
            if (b == null || a == null) return;
            Send(b, message, new Collision2D { collider = a, rigidbody = ra });
        }

        /// <summary>Integrates one body; dynamic bodies are swept per axis against solid colliders of other bodies.</summary>
        static void MoveBody(Rigidbody2D rb, float dt, List<Collider2D> cols, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            Vector2 min = Vector2.zero, max = Vector2.zero;
            bool hasShape = false;
            var own = new List<Collider2D>();
            foreach (var c in cols)
            {
                if (bodyOf[c] != rb) continue;
                own.Add(c);
                if (c.isTrigger) continue;
                Vector2 cmin, cmax;
                c.GetBox(out cmin, out cmax);
                if (!hasShape) { min = cmin; max = cmax; hasShape = true; }
                else
                {
                    min = new Vector2(Mathf.Min(min.x, cmin.x), Mathf.Min(min.y, cmin.y));
                    max = new Vector2(Mathf.Max(max.x, cmax.x), Mathf.Max(max.y, cmax.y));
                }
            }
            if (rb.bodyType == RigidbodyType2D.Static) { rb.ClearForces(); rb.velocity = Vector2.zero; rb.angularVelocity = 0f; return; }
            if (rb.bodyType == RigidbodyType2D.Dynamic)
            {
                // Inertia is taken from the box around the body's solid colliders as for a solid
                // rectangle, mass·(w²+h²)/12, with a floor of mass·0.01. Unity derives it from
                // each collider's actual shape.
                float inertia = rb.mass * Mathf.Max(0.01f, ((max.x - min.x) * (max.x - min.x) + (max.y - min.y) * (max.y - min.y)) / 12f);
                rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt + rb.impulse / rb.mass;
                rb.angularVelocity += ((rb.torque / inertia) * dt + rb.angularImpulse / inertia) * Mathf.Rad2Deg;
                rb.velocity *= 1f / (1f + dt * rb.drag);
                rb.angularVelocity *= 1f / (1f + dt * rb.angularDrag);
            }
            rb.ClearForces();
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) rb.velocity = new Vector2(0f, rb.velocity.y);
            if ((rb.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) rb.velocity = new Vector2(rb.velocity.x, 0f);
            if (rb.freezeRotation) rb.angularVelocity = 0f;

            Vector2 move = rb.velocity * dt;
            if (rb.bodyType == RigidbodyType2D.Dynamic && hasShape)
            {
                // Colliders of other bodies, dynamic ones included, act here as fixed boxes: the
                // moving body stops against them and passes on no momentum, whereas Unity's solver
                // pushes dynamic bodies apart.
                var solids = new List<Collider2D>();
                foreach (var c in cols)
                {
                    if (c.isTrigger || bodyOf[c] == rb) continue;
                    bool layersOk = true;
                    foreach (var o in own) if (!o.isTrigger && !LayersCollide(o, c)) layersOk = false;
                    if (layersOk) solids.Add(c);
                }
                // A stopped axis bounces back by the body's bounciness above 1 unit/s, as Box2D does;
                // collision messages then see the velocity after the bounce.
                float bounce = 0f;
                foreach (var o in own) if (!o.isTrigger && o.sharedMaterial != null) bounce = Mathf.Max(bounce, o.sharedMaterial.bounciness);
                // Each axis is swept on its own against the solids' axis-aligned boxes, so circles
                // and polygons collide as their bounding boxes. Unity resolves contacts between
                // the real shapes.
                float dx = Sweep(min, max, move.x, 0, solids);
                if (dx != move.x) rb.velocity = new Vector2(Mathf.Abs(rb.velocity.x) > 1f ? -rb.velocity.x * bounce : 0f, rb.velocity.y);
                min.x += dx; max.x += dx;
                float dy = Sweep(min, max, move.y, 1, solids);
                if (dy != move.y)
                {
                    // Resting on a surface: friction slows the sideways motion.
                    if (move.y < 0f)
                    {
                        // Sliding friction uses the one fixed coefficient for every surface and
                        // acts only when a downward move is stopped. Unity combines the friction
                        // of each collider's PhysicsMaterial2D, and friction there also acts on
                        // walls and ceilings.
                        float slow = friction * Mathf.Abs(gravity.y * rb.gravityScale) * dt;
                        float vx = rb.velocity.x;
                        rb.velocity = new Vector2(Mathf.Abs(vx) <= slow ? 0f : vx - Mathf.Sign(vx) * slow, rb.velocity.y);
                    }
                    rb.velocity = new Vector2(rb.velocity.x, Mathf.Abs(rb.velocity.y) > 1f ? -rb.velocity.y * bounce : 0f);
                }
                move = new Vector2(dx, dy);
            }
            if (move.x != 0f || move.y != 0f) rb.transform.position += new Vector3(move.x, move.y, 0f);
            if (rb.angularVelocity != 0f)
                rb.transform.rotation = Quaternion.Euler(0f, 0f, rb.transform.eulerAngles.z + rb.angularVelocity * dt);
        }

        /// <summary>Shortens a move along one axis (0 = x, 1 = y) so the box stops against the first solid in its way; a move
        /// that would end within touching distance stops at the surface too, so a contact begins with the body stopped.</summary>
        static float Sweep(Vector2 min, Vector2 max, float delta, int axis, List<Collider2D> solids)
        {
            if (delta == 0f) return 0f;
            const float eps = 1e-4f;
            int p = 1 - axis;
            foreach (var c in solids)
            {
                Vector2 cmin, cmax;
                c.GetBox(out cmin, out cmax);
                if (At(cmax, p) <= At(min, p) + eps || At(cmin, p) >= At(max, p) - eps) continue;
                if (delta > 0f)
                {
                    float gap = At(cmin, axis) - At(max, axis);
                    if (gap >= -eps && gap < delta + contactTolerance) delta = Mathf.Max(0f, gap);
                }
                else
                {
                    float gap = At(min, axis) - At(cmax, axis);
                    if (gap >= -eps && gap < -delta + contactTolerance) delta = -Mathf.Max(0f, gap);
                }
            }
            return delta;
        }

        static float At(Vector2 v, int axis) { return axis == 0 ? v.x : v.y; }
    }

    /// <summary>Components of one engine type on active scene objects, in creation order; the scan is redone only when the host's component list changes.</summary>
    internal static class SceneComponents<T> where T : Component
    {
        static int count = -1;
        static Component last;
        static List<T> all = new List<T>();

        internal static List<T> Live()
        {
            List<Component> comps = Host.components;
            Component end = comps.Count > 0 ? comps[comps.Count - 1] : null;
            if (comps.Count != count || !ReferenceEquals(end, last))
            {
                all = new List<T>();
                foreach (Component c in comps) if (c is T t) all.Add(t);
                count = comps.Count;
                last = end;
            }
            var live = new List<T>();
            foreach (T c in all) if (Host.IsLive(c)) live.Add(c);
            return live;
        }
    }
}
