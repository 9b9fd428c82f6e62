// Unity engine stand-in: Camera, its settings kept and its screen/viewport/world conversions computed from the transform, size and Screen; nothing is drawn (plain stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        /// <summary>
        /// Cameras are kept in creation order. A new camera starts orthographic here, while a
        /// Camera added in Unity starts in perspective mode.
        /// </summary>
        private static readonly List<Camera> created = new List<Camera>();
        [SerializeField] private bool cameraOrthographic = true;
        [SerializeField] private float cameraOrthographicSize = 5f;
        [SerializeField] private float cameraFieldOfView = 60f;
        [SerializeField] private float cameraAspect = -1f;
        [SerializeField] private float cameraFar = 1000f;
        [SerializeField] private float cameraDepth;
        [SerializeField] private RenderTexture cameraTargetTexture;
        [SerializeField] private Rect cameraRect = new Rect(0f, 0f, 1f, 1f);

        public Camera()
        {
            created.Add(this);
        }

        internal static List<Camera> LiveCameras()
        {
            created.RemoveAll(c => c.isDestroyed);
            return created.Where(c => c.isActiveAndEnabled).OrderBy(c => c.cameraDepth).ToList();
        }

        /// <summary>
        /// With no active camera tagged "MainCamera", this stub returns the first active and
        /// enabled camera in creation order. Unity returns null in that case.
        /// </summary>
        public static Camera main
        {
            get
            {
                created.RemoveAll(c => c.isDestroyed);
                Camera first = null;
                foreach (var c in created)
                {
                    if (!c.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (c.gameObject.CompareTag("MainCamera"))
                    {
                        return c;
                    }
                    if (first == null)
                    {
                        first = c;
                    }
                }
                return first;
            }
        }

        /// <summary>
        /// This stub always gives the same camera as main. In Unity, current is the camera that is
        /// rendering at that moment and is null outside rendering.
        /// </summary>
        public static Camera current => main;

        public float orthographicSize
        {
            get
            {
                return cameraOrthographicSize;
            }
            set
            {
                cameraOrthographicSize = value;
            }
        }

        public float aspect
        {
            get
            {
                if (cameraAspect > 0f)
                {
                    return cameraAspect;
                }
                return pixelHeight > 0 ? pixelWidth / (float)pixelHeight : 1f;
            }
            set
            {
                cameraAspect = value;
            }
        }

        public float depth
        {
            get
            {
                return cameraDepth;
            }
            set
            {
                cameraDepth = value;
            }
        }

        public Rect rect
        {
            get
            {
                return cameraRect;
            }
            set
            {
                cameraRect = value;
            }
        }

        private float TargetWidth => cameraTargetTexture != null ? cameraTargetTexture.width : Screen.width;

        private float TargetHeight => cameraTargetTexture != null ? cameraTargetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get
            {
                return new Rect(cameraRect.x * TargetWidth, cameraRect.y * TargetHeight, cameraRect.width * TargetWidth, cameraRect.height * TargetHeight);
            }
            set
            {
                cameraRect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight);
            }
        }

        public int pixelWidth => (int)Math.Round(cameraRect.width * TargetWidth);

        public int pixelHeight => (int)Math.Round(cameraRect.height * TargetHeight);

        private Vector3 Position => transform != null ? transform.position : Vector3.zero;

        private Quaternion Rotation => transform != null ? transform.rotation : Quaternion.identity;

        private float HalfHeightAt(float distance)
        {
            if (cameraOrthographic)
            {
                return cameraOrthographicSize;
            }
            return distance * (float)Math.Tan(cameraFieldOfView * 0.5f * Math.PI / 180.0);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float half = HalfHeightAt(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half * aspect, (position.y - 0.5f) * 2f * half, position.z);
            return Position + Rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(Rotation) * (position - Position);
            float half = HalfHeightAt(local.z);
            if (Math.Abs(half) < 1e-12f)
            {
                return new Vector3(0.5f, 0.5f, local.z);
            }
            return new Vector3(local.x / (2f * half * aspect) + 0.5f, local.y / (2f * half) + 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(position.x * r.width + r.x, position.y * r.height + r.y, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        internal Bounds ViewBounds()
        {
            float half = HalfHeightAt(cameraFar);
            var center = Position;
            return new Bounds(new Vector3(center.x, center.y, center.z + cameraFar * 0.5f), new Vector3(2f * half * aspect, 2f * half, float.MaxValue / 4f));
        }
    }
}
