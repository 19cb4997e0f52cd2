// Stand-in for the Unity engine, not the real one: 2D colliders, casts, collision ignores and
// rigidbodies. No physics engine runs: the shapes answer geometric questions from their transforms.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }

        /// <summary>World axis-aligned bounds; empty while the collider is disabled.</summary>
        public Bounds bounds => isActiveAndEnabled ? WorldBounds() : new Bounds();

        internal virtual Bounds WorldBounds() => new Bounds(transform.TransformPoint(offset), Vector3.zero);

        public virtual Vector2 ClosestPoint(Vector2 position) => bounds.ClosestPoint(position);

        public virtual bool OverlapPoint(Vector2 point) => bounds.Contains(new Vector3(point.x, point.y, bounds.center.z));

        /// <summary>The point in the collider's local space (x and y).</summary>
        internal Vector2 ToLocal(Vector2 point) => transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Bounds WorldBounds()
        {
            var corners = new[] { -0.5f, 0.5f }.SelectMany(sx => new[] { -0.5f, 0.5f },
                (sx, sy) => transform.TransformPoint(offset + new Vector2(size.x * sx, size.y * sy)))
                .Select(c => new Vector3(c.x, c.y, transform.position.z));
            return Bounds.Enclosing(corners.ToList());
        }

        /// <summary>The point itself when inside the box, else the nearest point of its outline.</summary>
        public override Vector2 ClosestPoint(Vector2 position)
        {
            var local = ToLocal(position) - offset;
            local = new Vector2(Mathf.Clamp(local.x, -size.x / 2, size.x / 2), Mathf.Clamp(local.y, -size.y / 2, size.y / 2));
            return transform.TransformPoint(local + offset);
        }

        public override bool OverlapPoint(Vector2 point)
        {
            var local = ToLocal(point) - offset;
            return isActiveAndEnabled && Mathf.Abs(local.x) <= size.x / 2 && Mathf.Abs(local.y) <= size.y / 2;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        Vector2 Center => transform.TransformPoint(offset);
        float WorldRadius => radius * Mathf.Max(Mathf.Abs(transform.lossyScale.x), Mathf.Abs(transform.lossyScale.y));

        internal override Bounds WorldBounds() =>
            new Bounds(new Vector3(Center.x, Center.y, transform.position.z), new Vector3(2 * WorldRadius, 2 * WorldRadius, 0));

        public override Vector2 ClosestPoint(Vector2 position) =>
            OverlapPoint(position) ? position : Center + (position - Center).normalized * WorldRadius;

        public override bool OverlapPoint(Vector2 point) => isActiveAndEnabled && (point - Center).magnitude <= WorldRadius;
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredPairs.Add((collider1, collider2));
                ignoredPairs.Add((collider2, collider1));
            }
            else
            {
                ignoredPairs.Remove((collider1, collider2));
                ignoredPairs.Remove((collider2, collider1));
            }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) => ignoredPairs.Contains((collider1, collider2));

        /// <summary>
        /// Hits of the enabled colliders on the mask's layers whose bounds touch the area the box
        /// sweeps (the bounds of the rotated box at the start and at the end of the cast).
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            float cos = Mathf.Abs(Mathf.Cos(angle * Mathf.Deg2Rad)), sin = Mathf.Abs(Mathf.Sin(angle * Mathf.Deg2Rad));
            var half = new Vector2(cos * size.x + sin * size.y, sin * size.x + cos * size.y) * 0.5f;
            var end = origin + direction.normalized * distance;
            var min = new Vector2(Mathf.Min(origin.x, end.x), Mathf.Min(origin.y, end.y)) - half;
            var max = new Vector2(Mathf.Max(origin.x, end.x), Mathf.Max(origin.y, end.y)) + half;
            return Engine.components.OfType<Collider2D>()
                .Where(c => c && c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                .Where(c => c.bounds.min.x <= max.x && c.bounds.max.x >= min.x && c.bounds.min.y <= max.y && c.bounds.max.y >= min.y)
                .Select(c => new RaycastHit2D { collider = c }).ToArray();
        }

        internal static void Reset() => ignoredPairs.Clear();
    }

    public class Rigidbody2D : Component
    {
        Vector2 force;
        float torque;

        public float mass { get; set; } = 1;
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        /// <summary>Applied at the next fixed step.</summary>
        public void AddForce(Vector2 force) => this.force += force;
        public void AddTorque(float torque) => this.torque += torque;

        /// <summary>
        /// Only the velocities change here: the transform never moves and no drag or gravity acts.
        /// Unity's physics step also moves the body.
        /// </summary>
        internal void Simulate(float deltaTime)
        {
            velocity += force / mass * deltaTime;
            angularVelocity += torque / mass * deltaTime;
            force = Vector2.zero;
            torque = 0;
        }
    }
}
