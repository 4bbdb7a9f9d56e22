// Stand-in for the Unity engine: a perspective camera along its object's forward, and frustum tests.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal const float FieldOfView = 60;
        internal const float Aspect = 16f / 9f;
        internal const float NearClipPlane = 0.3f;
        internal const float FarClipPlane = 1000;

        internal static float HalfHeight
        {
            get { return MathF.Tan(FieldOfView * Mathf.Deg2Rad / 2); }
        }

        /// <summary>
        /// The first active camera tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get { return Host.Live<Camera>().FirstOrDefault(camera => camera.tag == "MainCamera"); }
        }

        /// <summary>
        /// x and y from 0 to 1 across the view, z the depth in front of the camera.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = 2 * HalfHeight * local.z;
            return new Vector3(0.5f + local.x / (height * Aspect), 0.5f + local.y / height, local.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            var direction = new Vector3((2 * position.x - 1) * HalfHeight * Aspect, (2 * position.y - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// Left, right, bottom, top, near and far, each facing into the view.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var rotation = camera.transform.rotation;
            var position = camera.transform.position;
            var forward = rotation * Vector3.forward;
            float vertical = MathF.Atan(Camera.HalfHeight);
            float horizontal = MathF.Atan(Camera.HalfHeight * Camera.Aspect);
            return new[]
            {
                new Plane(rotation * new Vector3(MathF.Cos(horizontal), 0, MathF.Sin(horizontal)), position),
                new Plane(rotation * new Vector3(-MathF.Cos(horizontal), 0, MathF.Sin(horizontal)), position),
                new Plane(rotation * new Vector3(0, MathF.Cos(vertical), MathF.Sin(vertical)), position),
                new Plane(rotation * new Vector3(0, -MathF.Cos(vertical), MathF.Sin(vertical)), position),
                new Plane(forward, position + forward * Camera.NearClipPlane),
                new Plane(-forward, position + forward * Camera.FarClipPlane)
            };
        }

        /// <summary>
        /// False when the box lies wholly behind one of the planes.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            var extents = bounds.extents;
            return planes.All(plane => plane.GetDistanceToPoint(bounds.center)
                + extents.x * MathF.Abs(plane.normal.x) + extents.y * MathF.Abs(plane.normal.y) + extents.z * MathF.Abs(plane.normal.z) >= 0);
        }
    }
}
