// Stand-in for the Unity engine's camera and physics (UnityEngine): projection through projectionMatrix, box colliders, rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        Matrix4x4? projection;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Matrix4x4 projectionMatrix
        {
            get => projection ?? Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane);
            set => projection = value;
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Matrix4x4 p = projectionMatrix;
            float ndcX = screen.x / Screen.width * 2 - 1, ndcY = screen.y / Screen.height * 2 - 1, vz = -screen.z;
            float w = p[3, 2] * vz + p[3, 3];
            float vx = (ndcX * w - p[0, 2] * vz - p[0, 3]) / p[0, 0];
            float vy = (ndcY * w - p[1, 2] * vz - p[1, 3]) / p[1, 1];
            return transform.position + transform.rotation * new Vector3(vx, vy, screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Matrix4x4 p = projectionMatrix;
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            float vx = local.x, vy = local.y, vz = -local.z;
            float w = p[3, 0] * vx + p[3, 1] * vy + p[3, 2] * vz + p[3, 3];
            float cx = p[0, 0] * vx + p[0, 1] * vy + p[0, 2] * vz + p[0, 3];
            float cy = p[1, 0] * vx + p[1, 1] * vy + p[1, 2] * vz + p[1, 3];
            return new Vector3((cx / w + 1) / 2 * Screen.width, (cy / w + 1) / 2 * Screen.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, nearClipPlane + 1));
            return new Ray(near, far - near);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Transform transform => collider?.transform;
    }

    public class Collider : Behaviour
    {
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
    }

    /// <summary>
    /// Rays and overlaps here test the axis-aligned box around the rotated corners, which covers
    /// more space than the oriented box Unity tests.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// The axis-aligned box around the eight corners, through the transform.
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = transform.TransformPoint(center + new Vector3(size.x * ((i & 1) - 0.5f), size.y * (((i >> 1) & 1) - 0.5f), size.z * (((i >> 2) & 1) - 0.5f)));
                for (int a = 0; a < 3; a++) { min[a] = Math.Min(min[a], corner[a]); max[a] = Math.Max(max[a], corner[a]); }
            }
            return (min, max);
        }
    }

    public static class Physics
    {
        static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = new RaycastHit { distance = float.MaxValue };
            foreach (Collider c in Colliders())
            {
                var (min, max) = c.Bounds();
                // Because near starts at 0, a ray whose origin is inside a box hits that box at
                // distance 0. Unity's Raycast does not report colliders the ray starts inside.
                float near = 0, far = float.MaxValue;
                bool missed = false;
                for (int a = 0; a < 3 && !missed; a++)
                {
                    if (Math.Abs(ray.direction[a]) < 1e-8f) { missed = ray.origin[a] < min[a] || ray.origin[a] > max[a]; continue; }
                    float t1 = (min[a] - ray.origin[a]) / ray.direction[a], t2 = (max[a] - ray.origin[a]) / ray.direction[a];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    missed = near > far;
                }
                if (!missed && near < hit.distance) hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }

        /// <summary>
        /// The box has no rotation here and is checked against axis-aligned bounds, unlike Unity's
        /// OverlapBox, which takes an orientation.
        /// </summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            return Colliders().Where(c =>
            {
                var (min, max) = c.Bounds();
                for (int a = 0; a < 3; a++) if (center[a] + halfExtents[a] < min[a] || center[a] - halfExtents[a] > max[a]) return false;
                return true;
            }).ToArray();
        }
    }
}
