/*
 * Forwards the first explosion of the Explodable on the same object to the scene's
 * BananaAchievement, and stays idle once the shared static flag is set.
 */
using UnityEngine;

public class BananaAchievementTrigger : MonoBehaviour
{
    private Explodable explodable;

    private void Start()
    {
        if (BananaAchievement.exploded)
        {
            // Returning before subscribing leaves explodable null, so OnDestroy has nothing to
            // detach.
            return;
        }

        explodable = GetComponent<Explodable>();
        explodable.OnExploded += OnExploded;
    }

    private void OnDestroy()
    {
        if (explodable != null)
        {
            explodable.OnExploded -= OnExploded;
        }
    }

    private void OnExploded()
    {
        if (BananaAchievement.exploded)
        {
            return;
        }

        BananaAchievement achievement = FindObjectOfType<BananaAchievement>();
        if (achievement != null)
        {
            achievement.Explode();
        }
    }
}
