// GoKit tween library stand-in: the exponential ease the game calls (working replacement).
using System;

public static class GoEaseExponential
{
    public static float EaseOut(float t, float b, float c, float d)
    {
        return t >= d ? b + c : c * (1f - (float)Math.Pow(2, -10f * t / d)) + b;
    }
}
