// Stand-in for the Unity engine: colliders, raycasts, trigger messages and rigidbodies. Bodies are
// not moved: no gravity, no contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        /// <summary>
        /// The world box; rotation and scale are ignored.
        /// </summary>
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, size); }
        }
    }

    /// <summary>
    /// Upright capsule.
    /// </summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float height = 2;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, new Vector3(2 * radius, Mathf.Max(height, 2 * radius), 2 * radius)); }
        }
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// Against the colliders on the mask's layers; one that holds the ray's origin is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            return Host.Live<Collider>().Any(collider => (layerMask & (1 << collider.gameObject.layer)) != 0
                && Distance(collider.bounds, ray) is float distance && distance <= maxDistance);
        }

        private static float? Distance(Bounds box, Ray ray)
        {
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int axis = 0; axis < 3; axis++)
            {
                float origin = ray.origin[axis];
                float direction = ray.direction[axis];
                if (Mathf.Abs(direction) < 1e-9f)
                {
                    if (origin < box.min[axis] || origin > box.max[axis])
                    {
                        return null;
                    }
                    continue;
                }
                float first = (box.min[axis] - origin) / direction;
                float second = (box.max[axis] - origin) / direction;
                enter = MathF.Max(enter, MathF.Min(first, second));
                exit = MathF.Min(exit, MathF.Max(first, second));
            }
            return enter <= exit && enter >= 0 ? enter : null;
        }

        /// <summary>
        /// OnTriggerEnter to both objects when two colliders, one a trigger, start to overlap.
        /// </summary>
        internal static void SendTriggers()
        {
            var colliders = Host.Live<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var pair = (colliders[i], colliders[j]);
                    // Pairs are checked without any Rigidbody, where Unity sends trigger messages
                    // only when one of the two objects has a Rigidbody.
                    if ((pair.Item1.isTrigger || pair.Item2.isTrigger)
                        && pair.Item1.gameObject != pair.Item2.gameObject
                        && pair.Item1.bounds.Intersects(pair.Item2.bounds))
                    {
                        now.Add(pair);
                        if (!touching.Contains(pair))
                        {
                            entered.Add(pair);
                        }
                    }
                }
            }
            touching = now;
            foreach (var (first, second) in entered)
            {
                SendTrigger(first, second);
                SendTrigger(second, first);
            }
        }

        private static void SendTrigger(Collider receiver, Collider other)
        {
            foreach (var behaviour in receiver.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                Host.Send(behaviour, "OnTriggerEnter", other);
            }
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    /// <summary>
    /// A body of mass 1: forces and torques change its velocities at once.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + Change(force, mode);
        }

        /// <summary>
        /// Torque in local space; the angular speed is capped by maxAngularVelocity.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            angularVelocity = angularVelocity + Change(transform.rotation * torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
        }

        private Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                case ForceMode.Acceleration:
                    return amount * Time.deltaTime;
                default:
                    return amount;
            }
        }
    }
}
