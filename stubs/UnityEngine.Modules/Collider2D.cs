// Stand-in for the Unity engine (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D): shapes placed by the transform for overlap tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        protected Collider2D() { Physics2D.Hook(); }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        /// <summary>The Rigidbody2D on this object or its nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>Colliders (not this one, nor on the same body) overlapping this one and passing the filter; 0 when this one is disabled.</summary>
        public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
        {
            if (results == null) throw new ArgumentNullException(nameof(results));
            if (!Physics2D.Participates(this)) return 0;
            var me = GetShape();
            var myBody = attachedRigidbody;
            var count = 0;
            foreach (var other in Physics2D.Colliders())
            {
                if (count >= results.Length) break;
                if (other == this || (myBody != null && other.attachedRigidbody == myBody)) continue;
                if (contactFilter.IsFilteringTrigger(other) || contactFilter.IsFilteringLayerMask(other.gameObject)) continue;
                if (me.Overlaps(other.GetShape())) results[count++] = other;
            }
            return count;
        }

        internal abstract Shape2D GetShape();

        /// <summary>World-space AABB of local points (offset applied) through the transform.</summary>
        private protected Shape2D BoxOf(IEnumerable<Vector2> localPoints)
        {
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            var any = false;
            foreach (var p in localPoints)
            {
                var w = transform.TransformPoint(new Vector3(p.x + m_Offset.x, p.y + m_Offset.y, 0f));
                min = new Vector2(Math.Min(min.x, w.x), Math.Min(min.y, w.y));
                max = new Vector2(Math.Max(max.x, w.x), Math.Max(max.y, w.y));
                any = true;
            }
            if (!any) { Vector2 c = transform.TransformPoint(new Vector3(m_Offset.x, m_Offset.y, 0f)); min = max = c; }
            return Shape2D.Box(min, max);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = new Vector2(1f, 1f);
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override Shape2D GetShape()
        {
            float x = m_Size.x * 0.5f, y = m_Size.y * 0.5f;
            // A rotated box is not kept rotated: it becomes the axis-aligned bounds of its four
            // transformed corners. Overlaps then reach farther than Unity's oriented box, for
            // example a square turned 45 degrees is tested as a box about 1.41 times as wide.
            return BoxOf(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        /// <summary>Center through the transform; radius scaled by the larger of |lossyScale.x| and |lossyScale.y|.</summary>
        internal override Shape2D GetShape()
        {
            Vector2 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            var s = transform.lossyScale;
            return Shape2D.Circle(c, m_Radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    /// <summary>A circle or an axis-aligned box in world space (x, y).</summary>
    internal struct Shape2D
    {
        public bool IsCircle;
        public Vector2 Min, Max, Center;
        public float Radius;

        public static Shape2D Box(Vector2 min, Vector2 max) => new Shape2D { Min = min, Max = max, Center = new Vector2((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f) };
        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { IsCircle = true, Center = c, Radius = r, Min = new Vector2(c.x - r, c.y - r), Max = new Vector2(c.x + r, c.y + r) };

        /// <summary>Touching counts as overlapping.</summary>
        public bool Overlaps(Shape2D o)
        {
            if (IsCircle && o.IsCircle) return Dist2(Center, o.Center) <= (Radius + o.Radius) * (Radius + o.Radius);
            if (IsCircle) return o.OverlapsCircle(Center, Radius);
            if (o.IsCircle) return OverlapsCircle(o.Center, o.Radius);
            return Min.x <= o.Max.x && Max.x >= o.Min.x && Min.y <= o.Max.y && Max.y >= o.Min.y;
        }

        public bool OverlapsCircle(Vector2 c, float r)
        {
            if (IsCircle) return Dist2(Center, c) <= (Radius + r) * (Radius + r);
            var p = new Vector2(Math.Max(Min.x, Math.Min(c.x, Max.x)), Math.Max(Min.y, Math.Min(c.y, Max.y)));
            return Dist2(p, c) <= r * r;
        }

        public bool Contains(Vector2 p) => IsCircle ? Dist2(Center, p) <= Radius * Radius : p.x >= Min.x && p.x <= Max.x && p.y >= Min.y && p.y <= Max.y;

        private static float Dist2(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy; }
    }
}
