// Unity engine stand-in: Renderer, its materials, sorting and bounds kept and reported back; nothing is drawn (plain stand-in).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        [SerializeField] private bool rendererEnabled = true;
        [SerializeField] private Material[] rendererMaterials = new Material[0];
        [SerializeField] private bool materialsInstanced;
        [SerializeField] private int rendererSortingOrder;
        [SerializeField] private int rendererSortingLayerId;

        public bool enabled
        {
            get
            {
                return rendererEnabled;
            }
            set
            {
                rendererEnabled = value;
            }
        }

        public bool isVisible
        {
            get
            {
                if (!rendererEnabled || gameObject == null || !gameObject.IsLive || isDestroyed)
                {
                    return false;
                }
                var cameras = Camera.LiveCameras();
                // With no live camera the renderer counts as visible here, unlike Unity, where
                // isVisible is true only when some camera actually renders it.
                if (cameras.Count == 0)
                {
                    return true;
                }
                var b = bounds;
                foreach (var cam in cameras)
                {
                    if (cam.ViewBounds().Intersects(b))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        internal virtual Bounds LocalBoundsInternal => new Bounds(Vector3.zero, Vector3.zero);

        public Bounds bounds
        {
            get
            {
                var local = LocalBoundsInternal;
                var t = transform;
                if (t == null)
                {
                    return local;
                }
                Vector3 min = local.min;
                Vector3 max = local.max;
                bool first = true;
                var result = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z);
                    var world = t.TransformPoint(corner);
                    if (first)
                    {
                        result = new Bounds(world, Vector3.zero);
                        first = false;
                    }
                    else
                    {
                        result.Encapsulate(world);
                    }
                }
                return result;
            }
        }

        internal virtual Material DefaultMaterial => null;

        public Material sharedMaterial
        {
            get
            {
                return rendererMaterials.Length > 0 ? rendererMaterials[0] : DefaultMaterial;
            }
            set
            {
                if (rendererMaterials.Length == 0)
                {
                    rendererMaterials = new Material[1];
                }
                else
                {
                    rendererMaterials = (Material[])rendererMaterials.Clone();
                }
                rendererMaterials[0] = value;
                materialsInstanced = false;
            }
        }

        public Material material
        {
            get
            {
                InstanceMaterials();
                return rendererMaterials.Length > 0 ? rendererMaterials[0] : null;
            }
            set
            {
                sharedMaterial = value;
                materialsInstanced = true;
            }
        }

        private void InstanceMaterials()
        {
            if (materialsInstanced)
            {
                return;
            }
            if (rendererMaterials.Length == 0)
            {
                rendererMaterials = new[] { DefaultMaterial ?? new Material(Shader.Find("Standard")) };
            }
            var copies = new Material[rendererMaterials.Length];
            for (int i = 0; i < copies.Length; i++)
            {
                var source = rendererMaterials[i];
                if (source != null)
                {
                    copies[i] = new Material(source) { name = source.name + " (Instance)" };
                }
            }
            rendererMaterials = copies;
            materialsInstanced = true;
        }

        public int sortingOrder
        {
            get
            {
                return rendererSortingOrder;
            }
            set
            {
                rendererSortingOrder = Math.Clamp(value, short.MinValue, short.MaxValue);
            }
        }

        public int sortingLayerID
        {
            get
            {
                return rendererSortingLayerId;
            }
            set
            {
                rendererSortingLayerId = value;
            }
        }

        public string sortingLayerName
        {
            get
            {
                return SortingLayer.IDToName(rendererSortingLayerId);
            }
            set
            {
                rendererSortingLayerId = SortingLayer.NameToID(value);
            }
        }
    }

    public partial struct SortingLayer
    {
        private static readonly List<string> names = new List<string> { "Default" };

        public int id { get; private set; }

        public string name => IDToName(id);

        public int value => GetLayerValueFromID(id);

        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }
            int index = names.IndexOf(name);
            // An unknown name is registered as a new layer on first use here, unlike Unity, whose
            // sorting layers come only from the project settings.
            if (index < 0)
            {
                names.Add(name);
                index = names.Count - 1;
            }
            return index;
        }

        public static string IDToName(int id)
        {
            return id >= 0 && id < names.Count ? names[id] : "";
        }

        public static int GetLayerValueFromID(int id)
        {
            return id;
        }
    }
}
