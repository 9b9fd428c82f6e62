/*
 * Makes an enemy enrage after it is first hit. Its saturation climbs over rageThreshold seconds,
 * and then the enemy gains a level and a movement speed buff, a sound plays and nearby colliders
 * on pushMask are pushed away. OnDisable undoes the colour, the buff and the counters so the next
 * enable starts fresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rage : MonoBehaviour
{
    [SerializeField] private float rageThreshold = 30;
    private float progress;
    private bool isRaging;
    private StupidEnemy enemy;
    [SerializeField] private SpriteRenderer sprite;
    [SerializeField] private LayerMask pushMask;
    [SerializeField] private VariableSound rageSound;

    private Color oldColor;
    private bool finishedRaging;
    private EntityBuffs buffs;
    /// <summary>
    /// Shared by all instances and refilled by each overlap query.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();
    private Collider2D mycollider;
    private void Start()
    {
        mycollider = GetComponentInChildren<Collider2D>();
        oldColor = sprite.color;
        enemy.TryGetComponent(out buffs);
    }

    /// <summary>
    /// Looks up the enemy here because OnEnable runs before Start, which reads enemy to get the
    /// buffs.
    /// </summary>
    private void OnEnable()
    {
        if (enemy == null)
            TryGetComponent(out enemy);
        
        enemy.ReceivedDamage += StartRaging;
    }

    private void StartRaging(IDamagable arg1, Damage arg2)
    {
        isRaging = true;
    }

    private void OnDisable()
    {
        sprite.color = oldColor;
        isRaging = false;
        finishedRaging = false;
        progress = 0;
        enemy.ReceivedDamage -= StartRaging;
        buffs.BuffAccounting.RemoveBuff(this, (int) BuffStatType.MovementSpeed);
    }

    private void Update()
    {
        // Checked before the increment, so the finish runs on the frame after progress reaches the
        // threshold.
        if (progress >= rageThreshold && !finishedRaging)
        {
            RageFinish();
        }

        if (isRaging && !finishedRaging)
        {
            progress += 1f * Time.deltaTime;
            Color.RGBToHSV(sprite.color, out var h, out var s, out var v);
            // Saturation rises toward 0.75 over rageThreshold seconds: with 30, that is 0.025 per
            // second.
            s = Mathf.Clamp(s += (0.75f / rageThreshold) * Time.deltaTime, 0f, 0.75f);
            sprite.color = Color.HSVToRGB(h, s, v);
        }
    }

    private void RageFinish()
    {
        enemy.Level++;
        isRaging = false;
        finishedRaging = true;
        var pos = transform.position;
        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(rageSound, pos, 1f);
        buffs.BuffAccounting.AddBuff(this, (int) BuffStatType.MovementSpeed, 3f);

        ContactFilter2D filter = new ContactFilter2D().NoFilter();
        filter.SetLayerMask(pushMask);
        filter.useTriggers = false;
        // Pushes everything on pushMask within 8 units, except this enemy's own collider.
        var count = Physics2D.OverlapCircle(pos, 8f, filter, overlapCache);
        for (int i = 0; i < count; i++)
        {
            var target = overlapCache[i];
            if (target == mycollider)
                continue;
            
            EnemyPushEffect.PushTransformFromOrigin(target.transform, pos, 3f, 0.66f);
        }
    }
}
