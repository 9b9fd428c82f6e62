using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// Shakes the camera for explosions: the nearer to the view, the stronger, and explosions close
/// together in time share one shake.
/// </summary>
public class ExplosionShakeManager : MonoBehaviour
{
    [SerializeField] private float maxStrength = 1f;
    [SerializeField] private float shakeDuration = 0.3f;
    [SerializeField] private float maxDistance = 30f;
    [SerializeField] private float minTimeBetweenShakes = 0.15f;

    private float lastShakeTime = float.MinValue;

    public void RecieveExplosion(Vector3 position)
    {
        if (Time.time - lastShakeTime < minTimeBetweenShakes)
            return;

        var cam = Camera.main;
        var distance = cam != null ? Vector2.Distance(cam.transform.position, position) : 0f;
        // Full strength at the view centre, none at maxDistance or beyond.
        var falloff = 1f - Mathf.Clamp01(distance / maxDistance);
        if (falloff <= 0f)
            return;

        var shake = ProCamera2DShake.Instance;
        if (shake == null)
            return;

        lastShakeTime = Time.time;
        shake.ShakeOnce(shakeDuration, Vector2.one * (maxStrength * falloff));
    }
}
