// Stand-in for the Unity engine (UnityEngine.Physics2D, ContactFilter2D): overlap queries over collider shapes, and a fixed step that moves bodies and sends OnTriggerEnter2D/Exit2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        // Trigger contacts seen at the last step, each pair once.
        private static readonly HashSet<(Collider2D, Collider2D)> s_Contacts = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>Makes the engine loop run Simulate after each FixedUpdate (idempotent; called by collider and body constructors).</summary>
        internal static void Hook()
        {
            EngineLoop.AfterFixedUpdate -= Step;
            EngineLoop.AfterFixedUpdate += Step;
            EngineLoop.OnReset -= ResetState;
            EngineLoop.OnReset += ResetState;
        }

        private static void Step() => Simulate(Time.deltaTime);
        private static void ResetState() { s_Contacts.Clear(); }

        /// <summary>One step: integrates every body, then sends OnTriggerEnter2D(other) to both objects of each pair of
        /// overlapping colliders (at least one a trigger) that did not overlap at the previous step, and OnTriggerExit2D when a pair separates.</summary>
        private static void Simulate(float step)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>()) if (body != null) body.Integrate(step);

            var colliders = Colliders();
            var shapes = new Shape2D[colliders.Count];
            var bodies = new Rigidbody2D[colliders.Count];
            for (var i = 0; i < colliders.Count; i++) { shapes[i] = colliders[i].GetShape(); bodies[i] = colliders[i].attachedRigidbody; }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var entered = new List<(Collider2D, Collider2D)>();
            for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (!a.isTrigger && !b.isTrigger) continue;
                if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j])) continue;
                if (!shapes[i].Overlaps(shapes[j])) continue;
                var pair = Key(a, b);
                now.Add(pair);
                if (!s_Contacts.Contains(pair)) entered.Add(pair);
            }
            var exited = new List<(Collider2D, Collider2D)>();
            foreach (var pair in s_Contacts) if (!now.Contains(pair)) exited.Add(pair);
            s_Contacts.Clear();
            s_Contacts.UnionWith(now);

            foreach (var (a, b) in exited) { Send(a, b, "OnTriggerExit2D"); Send(b, a, "OnTriggerExit2D"); }
            foreach (var (a, b) in entered) { Send(a, b, "OnTriggerEnter2D"); Send(b, a, "OnTriggerEnter2D"); }
        }

        private static (Collider2D, Collider2D) Key(Collider2D a, Collider2D b) => a.GetInstanceID() <= b.GetInstanceID() ? (a, b) : (b, a);

        /// <summary>To the collider's object, and to its body's object when that is another one.</summary>
        private static void Send(Collider2D self, Collider2D other, string message)
        {
            if (self == null || other == null) return;
            self.gameObject.SendMessage(message, other);
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other);
        }

        /// <summary>Enabled colliders on active objects.</summary>
        internal static List<Collider2D> Colliders()
        {
            var list = new List<Collider2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) if (Participates(c)) list.Add(c);
            return list;
        }

        internal static bool Participates(Collider2D c) => c != null && c.isActiveAndEnabled;

        public static int OverlapCircle(Vector2 point, float radius, ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (results == null) throw new ArgumentNullException(nameof(results));
            var count = 0;
            foreach (var c in Colliders())
            {
                if (count >= results.Length) break;
                if (contactFilter.IsFilteringTrigger(c) || contactFilter.IsFilteringLayerMask(c.gameObject)) continue;
                if (c.GetShape().OverlapsCircle(point, radius)) results[count++] = c;
            }
            return count;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Colliders())
                if (Hit(c, layerMask) && c.GetShape().OverlapsCircle(point, radius)) hits.Add(c);
            return hits.ToArray();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<Collider2D>();
            foreach (var c in Colliders())
                if (Hit(c, layerMask) && c.GetShape().Contains(point)) hits.Add(c);
            return hits.ToArray();
        }

        private static bool Hit(Collider2D c, int layerMask) => (layerMask & (1 << c.gameObject.layer)) != 0;
    }

    /// <summary>default(ContactFilter2D) filters nothing (triggers included, every layer); useTriggers = false and SetLayerMask narrow it.</summary>
    [Serializable]
    public struct ContactFilter2D
    {
        [SerializeField] private bool m_IgnoreTriggers;
        public bool useLayerMask;
        public LayerMask layerMask;

        public bool useTriggers { get => !m_IgnoreTriggers; set => m_IgnoreTriggers = !value; }

        /// <summary>Like Unity, resets this filter to no filtering and returns it.</summary>
        public ContactFilter2D NoFilter()
        {
            m_IgnoreTriggers = false;
            useLayerMask = false;
            layerMask = Physics2D.AllLayers;
            return this;
        }

        public void SetLayerMask(LayerMask mask) { layerMask = mask; useLayerMask = true; }
        public bool IsFilteringTrigger(Collider2D collider) => m_IgnoreTriggers && collider.isTrigger;
        public bool IsFilteringLayerMask(GameObject obj) => useLayerMask && (layerMask & (1 << obj.layer)) == 0;
    }
}
