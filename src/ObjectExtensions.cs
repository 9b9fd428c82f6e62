using System;

public static class ObjectExtensions
{
    /// <summary>
    /// Runs the action on the value and hands the same value on.
    /// </summary>
    public static T Also<T>(this T value, Action<T> action)
    {
        action(value);
        return value;
    }
}
