/*
 * Returns a point at the given distance from the origin in a random direction on the XY plane,
 * with Z left at 0.
 */
using UnityEngine;

public class RandomExtension
{

    public static Vector3 RandomPointOnUnitCircle(float radius)
    {
        float alpha = Random.Range(0, Mathf.PI * 2);
        var x = Mathf.Sin(alpha) * radius;
        var y = Mathf.Cos(alpha) * radius;

        return new Vector3(x, y);
    }
}
