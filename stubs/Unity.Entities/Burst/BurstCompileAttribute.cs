// Unity.Burst stand-in: the Burst marker attribute; code runs as plain C# (plain stand-in).
using System;

namespace Unity.Burst
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Assembly)]
    public sealed class BurstCompileAttribute : Attribute
    {
        public BurstCompileAttribute()
        {
        }

        public bool Debug { get; set; }
    }
}
