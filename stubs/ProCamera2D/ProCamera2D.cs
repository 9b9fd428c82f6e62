// ProCamera2D stand-in: a camera controller that follows the average of its targets (plain stand-in).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public enum EaseType
    {
        EaseInOut,
        EaseOut,
        EaseIn,
        Linear
    }

    public enum UpdateType
    {
        LateUpdate,
        FixedUpdate,
        ManualUpdate
    }

    [Serializable]
    public partial class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;

        public float TargetInfluence
        {
            set
            {
                TargetInfluenceH = value;
                TargetInfluenceV = value;
            }
        }

        public Vector3 TargetPosition => TargetTransform == null ? Vector3.zero : TargetTransform.position + (Vector3)TargetOffset;
    }

    public partial class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D instance;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public float HorizontalFollowSmoothness = 0.15f;
        public float VerticalFollowSmoothness = 0.15f;

        public UpdateType UpdateType = UpdateType.LateUpdate;

        private readonly List<(CameraTarget target, float from, float to, float duration, float elapsed, bool remove)> influenceFades = new List<(CameraTarget, float, float, float, float, bool)>();
        private float screenHeight = 10f;
        private float zoomFrom;
        private float zoomTo;
        private float zoomDuration;
        private float zoomElapsed;
        private EaseType zoomEase;
        private bool zooming;
        private Vector2 velocity;

        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ProCamera2D>();
                }
                return instance;
            }
        }

        public static bool Exists => Instance != null;

        public Vector2 CameraTargetPosition { get; private set; }

        public Vector2 ScreenSizeInWorldCoordinates
        {
            get
            {
                float aspect = CameraAspect();
                return new Vector2(screenHeight * aspect, screenHeight);
            }
        }

        private void Awake()
        {
            instance = this;
            float? size = CameraOrthographicSize();
            if (size.HasValue && size.Value > 0f)
            {
                screenHeight = size.Value * 2f;
            }
            CameraTargetPosition = transform.position;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        private void LateUpdate()
        {
            if (UpdateType == UpdateType.LateUpdate)
            {
                Move(Time.deltaTime);
            }
        }

        private void FixedUpdate()
        {
            if (UpdateType == UpdateType.FixedUpdate)
            {
                Move(Time.fixedDeltaTime);
            }
        }

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default)
        {
            var target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset
            };
            CameraTargets.Add(target);
            // With a duration, this stub fades both influences from 0 to 1 through the
            // TargetInfluence setter, which drops the targetInfluenceH and targetInfluenceV passed
            // in, while ProCamera2D fades the target toward those given influences.
            if (duration > 0f)
            {
                influenceFades.Add((target, 0f, 1f, duration, 0f, false));
                target.TargetInfluence = 0f;
            }
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            foreach (var target in CameraTargets.FindAll(t => t.TargetTransform == targetTransform))
            {
                RemoveTarget(target, duration);
            }
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            foreach (var target in CameraTargets.ToArray())
            {
                RemoveTarget(target, duration);
            }
        }

        private void RemoveTarget(CameraTarget target, float duration)
        {
            influenceFades.RemoveAll(f => f.target == target);
            if (duration > 0f)
            {
                influenceFades.Add((target, target.TargetInfluenceH, 0f, duration, 0f, true));
            }
            else
            {
                CameraTargets.Remove(target);
            }
        }

        public void UpdateScreenSize(float newSize, float duration = 0f, EaseType easeType = EaseType.EaseInOut)
        {
            if (duration <= 0f)
            {
                zooming = false;
                SetScreenHeight(newSize * 2f);
                return;
            }
            zoomFrom = screenHeight * 0.5f;
            zoomTo = newSize;
            zoomDuration = duration;
            zoomElapsed = 0f;
            zoomEase = easeType;
            zooming = true;
        }

        public void Move(float deltaTime)
        {
            UpdateFades(deltaTime);
            UpdateZoom(deltaTime);
            if (CameraTargets.Count == 0)
            {
                return;
            }
            CameraTargetPosition = TargetsAverage(out bool any);
            if (!any)
            {
                return;
            }
            var current = (Vector2)transform.position;
            float x = Follow(current.x, CameraTargetPosition.x, ref velocity.x, HorizontalFollowSmoothness, deltaTime);
            float y = Follow(current.y, CameraTargetPosition.y, ref velocity.y, VerticalFollowSmoothness, deltaTime);
            transform.position = new Vector3(x, y, transform.position.z);
        }

        private static float Follow(float current, float target, ref float speed, float smoothness, float deltaTime)
        {
            if (smoothness <= 0f || deltaTime <= 0f)
            {
                speed = 0f;
                return deltaTime <= 0f && smoothness > 0f ? current : target;
            }
            return Mathf.SmoothDamp(current, target, ref speed, smoothness, Mathf.Infinity, deltaTime);
        }

        private Vector2 TargetsAverage(out bool any)
        {
            float sumH = 0f;
            float sumV = 0f;
            float x = 0f;
            float y = 0f;
            foreach (var target in CameraTargets)
            {
                if (target.TargetTransform == null)
                {
                    continue;
                }
                var p = target.TargetPosition;
                x += p.x * target.TargetInfluenceH;
                y += p.y * target.TargetInfluenceV;
                sumH += target.TargetInfluenceH;
                sumV += target.TargetInfluenceV;
            }
            any = sumH > 0f || sumV > 0f;
            var here = (Vector2)transform.position;
            return new Vector2(sumH > 0f ? x / sumH : here.x, sumV > 0f ? y / sumV : here.y);
        }

        private void UpdateFades(float deltaTime)
        {
            for (int i = influenceFades.Count - 1; i >= 0; i--)
            {
                var f = influenceFades[i];
                f.elapsed += deltaTime;
                float t = Mathf.Clamp01(f.elapsed / f.duration);
                f.target.TargetInfluence = Mathf.Lerp(f.from, f.to, t);
                if (t >= 1f)
                {
                    influenceFades.RemoveAt(i);
                    if (f.remove)
                    {
                        CameraTargets.Remove(f.target);
                    }
                }
                else
                {
                    influenceFades[i] = f;
                }
            }
        }

        private void UpdateZoom(float deltaTime)
        {
            if (!zooming)
            {
                return;
            }
            zoomElapsed += deltaTime;
            float t = Mathf.Clamp01(zoomElapsed / zoomDuration);
            float eased;
            switch (zoomEase)
            {
                case EaseType.EaseIn: eased = t * t; break;
                case EaseType.EaseOut: eased = 1f - (1f - t) * (1f - t); break;
                case EaseType.Linear: eased = t; break;
                default: eased = t * t * (3f - 2f * t); break;
            }
            SetScreenHeight(Mathf.Lerp(zoomFrom, zoomTo, eased) * 2f);
            if (t >= 1f)
            {
                zooming = false;
            }
        }

        private void SetScreenHeight(float height)
        {
            screenHeight = height;
            SetCameraFloat("orthographicSize", height * 0.5f);
        }

        private float? CameraOrthographicSize() => GetCameraFloat("orthographicSize");

        private float CameraAspect()
        {
            float aspect = GetCameraFloat("aspect") ?? 0f;
            return aspect > 0f ? aspect : 16f / 9f;
        }

        private float? GetCameraFloat(string name)
        {
            var cam = GetComponent<Camera>();
            if (cam == null)
            {
                return null;
            }
            return name == "aspect" ? cam.aspect : cam.orthographicSize;
        }

        private void SetCameraFloat(string name, float value)
        {
            var cam = GetComponent<Camera>();
            if (cam != null)
            {
                cam.orthographicSize = value;
            }
        }
    }
}
