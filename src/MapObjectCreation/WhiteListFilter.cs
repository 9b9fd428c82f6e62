/*
 * Passes every element while inactive. While active, it keeps only elements found in the whitelist
 * by reference. The whitelist is not serialized and must be assigned at runtime.
 */
using System.Linq;
using MapObjectCreation;
using UnityEngine;

namespace MapObjectCreation
{
    public class WhiteListFilter : AbstractObjectListFilter
    {
        public bool active;

        public bool allowFallbacks = true;

        [System.NonSerialized] public ScriptableObject[] whitelist;

        protected override bool Filter<T>(T elem)
        {
            if (!active)
                return true;

            return whitelist.Contains(elem as ScriptableObject);
        }
    }
}
