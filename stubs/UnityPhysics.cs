// Stand-in for Unity's physics and camera (UnityEngine): axis-aligned box colliders, Raycast, rigidbodies
// that fall under gravity and send OnTriggerEnter when they start to overlap a collider, and a main camera
// that looks straight down. No collision response, no rotation of boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            // Unity's Ray constructor normalizes the direction; this stub keeps it as given, so
            // hit distances are in units of the direction's length.
            this.direction = direction;
        }

        public Vector3 origin { get; }

        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }

        public Collider collider { get; internal set; }
    }

    public abstract class Collider : Component
    {
        internal abstract Vector3 Min { get; }

        internal abstract Vector3 Max { get; }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }

        // The distance along the ray to where it enters the box, by the slab method.
        internal bool Intersect(Ray ray, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < Min[i] || o > Max[i])
                    {
                        distance = 0f;
                        return false;
                    }
                    continue;
                }
                float t1 = (Min[i] - o) / d, t2 = (Max[i] - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override Vector3 Min
        {
            get { return transform.position + center - size / 2f; }
        }

        internal override Vector3 Max
        {
            get { return transform.position + center + size / 2f; }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        HashSet<Collider> touching = new HashSet<Collider>();

        internal override Component Clone(GameObject newOwner)
        {
            Rigidbody copy = (Rigidbody)base.Clone(newOwner);
            copy.touching = new HashSet<Collider>();
            return copy;
        }

        internal void Touch(Collider[] colliders)
        {
            Collider own = GetComponent<Collider>();
            if (own == null)
            {
                return;
            }
            foreach (Collider other in colliders.Where(c => c.gameObject != gameObject))
            {
                if (!own.Overlaps(other))
                {
                    touching.Remove(other);
                }
                else if (touching.Add(other))
                {
                    foreach (MonoBehaviour b in gameObject.GetComponents<MonoBehaviour>())
                    {
                        // Unity sends OnTriggerEnter only when one of the two colliders is a
                        // trigger; this stub has no trigger flag and sends it to both objects for
                        // every new overlap.
                        b.Send("OnTriggerEnter", other);
                    }
                    foreach (MonoBehaviour b in other.gameObject.GetComponents<MonoBehaviour>())
                    {
                        b.Send("OnTriggerEnter", own);
                    }
                }
            }
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>The nearest active collider that the ray meets within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                // A box that contains the ray's origin gives near = 0 and counts as a hit here,
                // while Unity's Raycast does not report colliders the ray starts inside.
                if (c.Intersect(ray, out float distance) && distance <= nearest)
                {
                    nearest = distance;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        internal static void Step(float dt)
        {
            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                body.velocity += gravity * dt;
                body.transform.position += body.velocity * dt;
            }
            Collider[] colliders = Object.FindObjectsOfType<Collider>();
            foreach (Rigidbody body in bodies)
            {
                body.Touch(colliders);
            }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        /// <summary>The camera looks straight down: screen point (x, y) names the ground point (x, 0, y).</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, 100f, position.y), new Vector3(0f, -1f, 0f));
        }
    }
}
