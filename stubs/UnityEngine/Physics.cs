// Stands in for the Unity engine, which can't be had here: bodies and joints that nothing moves, box colliders and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    // drives nothing: no physics steps here
    public class ConfigurableJoint : Component
    {
        public Quaternion targetRotation = Quaternion.identity;
    }

    // a box the size of its transform's localScale, centred on it and turned with it
    public class Collider : Component
    {
        /// <summary>
        /// A ray starting inside the box hits it at distance 0; Unity's raycasts skip colliders
        /// containing the origin.
        /// </summary>
        internal bool Raycast(Ray ray, out float distance)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - transform.position), d = inverse * ray.direction, s = transform.localScale;
            float[] origin = { o.x, o.y, o.z }, direction = { d.x, d.y, d.z }, half = { s.x / 2, s.y / 2, s.z / 2 };
            float near = 0, far = float.PositiveInfinity;
            distance = 0;
            for (int i = 0; i < 3; i++) {
                if (direction[i] == 0) {
                    if (Math.Abs(origin[i]) > half[i])
                        return false;
                    continue;
                }
                float t1 = (-half[i] - origin[i]) / direction[i], t2 = (half[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / Vector3.Magnitude(direction));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public static class LayerMask
    {
        // names get layers from 8 on, in order of first use
        static readonly List<string> names = new List<string>();

        public static int NameToLayer(string layerName)
        {
            // Unknown names get a new layer here; Unity returns -1 for them.
            if (!names.Contains(layerName))
                names.Add(layerName);
            return 8 + names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
                mask |= 1 << NameToLayer(layerName);
            return mask;
        }
    }

    public static class Physics
    {
        // the nearest live collider on a layer of the mask
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = maxDistance;
            foreach (GameObject go in GameObject.scene) {
                Collider collider = go.GetComponent<Collider>();
                if (collider != null && (layerMask & 1 << go.layer) != 0 && collider.Raycast(ray, out float distance) && distance <= nearest) {
                    nearest = distance;
                    hitInfo.collider = collider;
                    hitInfo.point = ray.origin + ray.direction * distance;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
