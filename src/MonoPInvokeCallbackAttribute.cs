/*
 * Attribute that takes a Type whose constructor keeps nothing, so only its presence on a member
 * carries meaning.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
