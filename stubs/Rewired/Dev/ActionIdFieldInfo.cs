// Rewired stand-in: Rewired.Dev.ActionIdFieldInfo, the attribute on the generated action id constants (plain stand-in).
using System;

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfo : Attribute
    {
        public string categoryName { get; set; }

        public string friendlyName { get; set; }
    }
}
