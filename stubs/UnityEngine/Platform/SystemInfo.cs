// Unity engine stand-in: SystemInfo, a fixed device fact (plain stand-in).

namespace UnityEngine
{
    public static partial class SystemInfo
    {
        public static bool supportsImageEffects => true;
    }
}
