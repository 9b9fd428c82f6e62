/*
 * Fades the enemy's sprite out and drops its priority to 0 while no CharacterBehaviour is inside
 * the pulsing area. When one is inside, it fades the sprite back in and restores priority 1. Each
 * tick rechecks the area, and the cached state skips repeated fades, so a fade only starts on a
 * change. Enabling the component makes the enemy invisible first.
 */
using DG.Tweening;
using UnityEngine;

public class Invisibility : PulsingAreaOfEffect<CharacterBehaviour>
{
    [SerializeField] private SpriteRenderer renderer;
    private StupidEnemy enemy;
    private bool currentInvisibilityState;
    protected override void onEnableImpl()
    {
        enemy = GetComponent<StupidEnemy>();
        SetInvisibilty(true);
    }

    protected override void tick()
    {
        checkIfInvisible();
    }

    private void checkIfInvisible()
    {
        var targets = targetsInArea();
        SetInvisibilty(targets.Count == 0);
    }

    private void SetInvisibilty(bool state)
    {
        if (currentInvisibilityState == state)
            return;
        currentInvisibilityState = state;
        if (state)
        {
            enemy.SetPriority(0f);
            renderer.DOFade(0f, 1f);
        }
        else
        {
            enemy.SetPriority(1f);
            renderer.DOFade(1f, 1f);
        }
        
    }
}
