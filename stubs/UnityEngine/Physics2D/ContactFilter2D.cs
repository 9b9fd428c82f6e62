// Unity engine stand-in: ContactFilter2D, the filter of the 2D queries (working replacement).
namespace UnityEngine
{
    public partial struct ContactFilter2D
    {
        public bool useTriggers;
        public bool useLayerMask;
        public bool useDepth;
        public LayerMask layerMask;
        public float minDepth;
        public float maxDepth;

        public ContactFilter2D NoFilter()
        {
            useTriggers = true;
            useLayerMask = false;
            layerMask = Physics2D.AllLayers;
            useDepth = false;
            minDepth = float.NegativeInfinity;
            maxDepth = float.PositiveInfinity;
            return this;
        }

        public void SetLayerMask(LayerMask layerMask)
        {
            this.layerMask = layerMask;
            useLayerMask = true;
        }

        public void SetDepth(float minDepth, float maxDepth)
        {
            this.minDepth = minDepth;
            this.maxDepth = maxDepth;
            useDepth = true;
        }

        public bool IsFilteringTrigger(Collider2D collider)
        {
            return !useTriggers && collider.isTrigger;
        }

        public bool IsFilteringLayerMask(GameObject obj)
        {
            return useLayerMask && (layerMask.value & (1 << obj.layer)) == 0;
        }

        public bool IsFilteringDepth(GameObject obj)
        {
            if (!useDepth)
            {
                return false;
            }
            float lo = Mathf.Min(minDepth, maxDepth);
            float hi = Mathf.Max(minDepth, maxDepth);
            float z = obj.transform.position.z;
            bool inside = z >= lo && z <= hi;
            return !inside;
        }

        internal bool Accepts(Collider2D collider)
        {
            return !IsFilteringTrigger(collider) && !IsFilteringLayerMask(collider.gameObject) && !IsFilteringDepth(collider.gameObject);
        }

        internal static ContactFilter2D Legacy(int layerMask, float minDepth, float maxDepth)
        {
            // In this stub the legacy queries always include triggers, because NoFilter sets
            // useTriggers. Unity's legacy queries take this setting from
            // Physics2D.queriesHitTriggers instead.
            var f = new ContactFilter2D().NoFilter();
            f.SetLayerMask(layerMask);
            if (!float.IsNegativeInfinity(minDepth) || !float.IsPositiveInfinity(maxDepth))
            {
                f.SetDepth(minDepth, maxDepth);
            }
            return f;
        }
    }
}
