/*
 * Bursts a random number of coloured pixels from a point. Pixels come from the shared blood pool
 * and get a random colour and scale. Each then tweens outward at a random angle within the given
 * range and returns to the pool after a random lifetime. Pixels later in the burst travel less
 * far, because their distance is eased by their index.
 */
using DG.Tweening;
using PS.OptimizationTools;
using UnityEngine;
using UnityEngine.Serialization;

public class PixelExplosion : MonoBehaviour
{
    public float amountInPixels = 100f;

    [FormerlySerializedAs("bloodColors")]
    public Color[] possibleColors = {Color.red};

    public float maxForceRandom = 3f;

    public float maxLifeTime = 2f;

    public float maxPercentage = 1.1f;

    public float maxPixelScale = 1.5f;

    public float maxRadius = 0.8f;

    public float maxTimeForSpread = 0.2f;

    public float minForceRandom = 0.5f;

    public float minLifeTime = 0.5f;

    public float minPercentage = 0.9f;

    public float minPixelScale = 0.8f;

    public float minRadius = 0.6f;

    public float minTimeForSpread = 0.1f;

    public SpriteRenderer pixelPrefab;

    public void Explode(Vector3 startPosition, float minAngle, float maxAngle, float percentage = 1f)
    {
        // The pixel count is amountInPixels times a random 0.9–1.1 factor times percentage,
        // truncated; for example, 100 * 1.0 * 0.5 gives 50.
        Transform[] instances = this.generatePixels(percentage);

        // Dividing the index by the count gives 0 for the first pixel and just under 1 for the
        // last, which feeds the eased falloff.
        float toDivide = instances.Length;
        float loopIndex = 0;
        foreach (Transform pTransform in instances)
        {
            pTransform.position = startPosition;

            Vector3 newPosition = startPosition +
                                  this.calculateDisplacementAfterMovement(minAngle, maxAngle, loopIndex / toDivide);

            pTransform.DOMove(newPosition, this.calculateTime()).SetEase(Ease.InOutExpo);

            DOVirtual.DelayedCall(UnityEngine.Random.Range(this.minLifeTime, this.maxLifeTime), delegate
            {
                // Unity's overloaded null check skips pixels destroyed before their lifetime ends.
                if (pTransform == null)
                {
                    return;
                }

                PixelBloodRecycling.bloodPool.ReturnInstance(pTransform);
            });
            loopIndex++;
        }
    }

    private Transform[] generatePixels(float percentage)
    {
        int amount = (int) (this.amountInPixels * UnityEngine.Random.Range(this.minPercentage, this.maxPercentage) *
                            percentage);
        Transform[] transforms = new Transform[amount];

        for (int i = 0; i < amount; i++)
        {
            Transform instanceTransform =
                PixelBloodRecycling.bloodPool.RequestInstance(this.pixelPrefab.transform, null, true);
            if (instanceTransform.TryGetComponent(out SpriteRenderer spriteRenderer))
            {
                spriteRenderer.color =
                    this.possibleColors[
                        UnityEngine.Random.Range(
                            0, this.possibleColors.Length)];
                transforms[i] = instanceTransform;
                // Scale multiplies the prefab's local scale, so a reused instance drops any scale
                // already applied to it.
                instanceTransform.localScale = this.pixelPrefab.transform.localScale *
                                               UnityEngine.Random.Range(this.minPixelScale, this.maxPixelScale);
            }
        }

        return transforms;
    }

    private Vector3 calculateDisplacementAfterMovement(float minAngle, float maxAngle, float percentage)
    {
        float r = UnityEngine.Random.Range(minAngle, maxAngle);
        // Force scales by one minus the eased progress, so it falls as the ease value rises.
        float easePercentage = 1 - GoEaseExponential.EaseOut(percentage, 0, 1, 1);

        // Force is a random value between the eased minimum and maximum force, times a random
        // radius; for example, a factor of 1 with the defaults gives 0.5–3 times 0.6–0.8.
        float force = UnityEngine.Random.Range(easePercentage * this.minForceRandom,
                          easePercentage * this.maxForceRandom) *
                      UnityEngine.Random.Range(this.minRadius, this.maxRadius);

        // Angles are in degrees, measured from +x in the XY plane; z stays 0.
        return new Vector3(Mathf.Cos(r * Mathf.Deg2Rad), Mathf.Sin(r * Mathf.Deg2Rad)) * force;
    }

    private float calculateTime()
    {
        return UnityEngine.Random.Range(this.minTimeForSpread, this.maxTimeForSpread);
    }
}
