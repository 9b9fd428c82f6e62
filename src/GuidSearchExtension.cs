/*
 * Returns the first element whose GUID equals the given string, or default when none does.
 */
using System.Collections.Generic;
using System.Linq;

public static class GuidSearchExtension
{
    public static T ObjectWithGuid<T>(this IEnumerable<T> target, string guid) where T : IScriptableObjectGUID
    {
        return target.FirstOrDefault(e => e.GUID == guid);
    }
}
