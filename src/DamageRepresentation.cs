/*
 * Turns damage events from the sibling damagable into blood splatter, sounds and a one-time death
 * gore burst. Start subscribes to the damagable's ReceivedDamage event and caches the shared
 * splatter manager; OnDestroy unsubscribes. Each nonzero hit plays throttled sounds, scales
 * splatter branching by damage, spawns a splatter in a random colour, and explodes gore once the
 * target is completely damaged. This is skipped when effects are disabled or the gore effect would
 * not be visible. OnEnable resets the per-life flags.
 */
using System;
using DG.Tweening;
using PS.OptimizationTools;
using UnityEngine;

public class DamageRepresentation : MonoBehaviour
{
    [SerializeField]
    private PixelExplosion _pixelExplosion;

    [SerializeField] private DeathGoreEffect deathGore;

    private IDamagable myDamagable;

    private Transform myTransform;

    private SplatterSystem.MeshSplatterManager splatterManager;

    public VariableSound PainSound { get => painSound; set => painSound = value; }
    public DeathGoreEffect DeathGore { get => deathGore; set => deathGore = value; }
    public bool DisableDamageEffect { get; set; }

    private void Start()
    {
        this.myTransform = transform;
        this.myDamagable = this.GetComponent<IDamagable>();

        if (this.myDamagable != null)
        {
            this.myDamagable.ReceivedDamage += this.TakeDamage;
        }

        splatterManager = GameObjectSingleton<MeshSplatterFactory>.Instance.MeshSplatterManager;

        // The gore effect is looked up on this object only when none was assigned and gore is not
        // ignored.
        if (DeathGore == null && !ignoreDeathGore)
        {
            DeathGore = GetComponent<DeathGoreEffect>();
        }
    }

    private void OnDestroy()
    {
        if (this.myDamagable != null)
        {
            this.myDamagable.ReceivedDamage -= this.TakeDamage;
        }
    }

    private void OnEnable()
    {
        this.DisableDamageEffect = false;
        this.playedDeathGore = false;
    }

    private void TakeDamage(IDamagable damagable, Damage damage)
    {
        if (this.gameObject == null || this.gameObject.Equals(null))
        {
            return;
        }

        if (damage.damage == 0f)
        {
            return;
        }

        if (DisableDamageEffect)
        {
            return;
        }

        bool hasDeathGore = DeathGore != null;

        // If an assigned gore effect would not be visible, every effect for this hit is
        // suppressed, not just the gore.
        if (hasDeathGore && !DeathGore.WouldBeVisible)return;

        var position = myTransform.position;

        PlayImpactSound(position);
        PlayPainSound(position);

        bool completelyDamaged = damagable.IsCompletelyDamaged;

        var damageAmount = damage.damage;

        // Writes the shared manager's default settings, so they affect every later spawn. Damage
        // is clamped to 0–100. Example: a killing hit of 50 damage with multiplier 1 gives 1.3 *
        // 0.5 * 1 * 6 = 3.9 branches, before the 0.8–1.25 random factor.
        splatterManager.defaultSettings.numBranchesMean = (completelyDamaged ? 1.3f : 1f) *
            (Mathf.Clamp(damageAmount, 0f, 100f) / 100f) * this.bloodMultiplier * 6f *
            UnityEngine.Random.Range(0.8f, 1.25f);

        splatterManager.defaultSettings.branchChildrenMean = (completelyDamaged ? 1.3f : 1f) *
            (Mathf.Clamp(damageAmount, 0f, 100f) / 100f) * this.bloodMultiplier * 7f *
            UnityEngine.Random.Range(0.8f, 1.25f);

        // A zero direction uses the spawn overload that takes no direction.
        if (damage.direction.sqrMagnitude == 0.0f)
        {
            splatterManager.Spawn(position,
                _pixelExplosion.possibleColors[
                    UnityEngine.Random.Range(0, _pixelExplosion.possibleColors.Length)]
            );
        }
        else
        {
            splatterManager.Spawn(position, damage.direction, _pixelExplosion.possibleColors[
                UnityEngine.Random.Range(0, _pixelExplosion.possibleColors.Length)]);
        }

        // playedDeathGore makes the gore run at most once per enable, even if later hits still
        // report completely damaged.
        if ((!this.ignoreDeathGore && !this.playedDeathGore) && (completelyDamaged && hasDeathGore && DeathGore.WouldBeVisible))
        {
            this.playedDeathGore = true;
            DeathGore.Explode(damage, true);
        }
    }

    [SerializeField]
    private int bloodMultiplier = 1;

    [SerializeField]
    private bool ignoreDeathGore = false;
    #region Death


    private bool playedDeathGore = false;

    #endregion

    #region Sounds

    [SerializeField]
    [Header("Sounds")]
    private VariableSound damageImpactSound = null;

    [SerializeField]
    private VariableSound painSound = null;
    private float impactPlayTime = 0.5f;
    private float painPlayTime = 1.2f;

    private bool damageImpactSoundPlaying = false;
    private bool painSoundPlaying = false;

    /// <summary>
    /// Each eligible hit has a 25% chance of a pain sound, since a Random.value above 0.25 returns
    /// early.
    /// </summary>
    private float painSoundChance = 0.25f;
    private void PlayImpactSound(Vector3 position)
    {
        if (damageImpactSound == null) return;
        // The flag limits the impact sound to one start per impactPlayTime window; a delayed tween
        // callback clears it.
        if (damageImpactSoundPlaying) return;
        GameObjectSingleton<AmbientSoundManager>.Instance.TryToPlaySound(damageImpactSound, position);
        damageImpactSoundPlaying = true;
        DOVirtual.DelayedCall(impactPlayTime, delegate { damageImpactSoundPlaying = false; });
    }

    private void PlayPainSound(Vector3 position)
    {
        if (painSound == null) return;
        if (painSoundPlaying) return;
        if (UnityEngine.Random.value > painSoundChance) return;

        GameObjectSingleton<AmbientSoundManager>.Instance.TryToPlaySound(painSound, position);
        painSoundPlaying = true;

        DOVirtual.DelayedCall(1f, delegate { painSoundPlaying = false; });
    }

    #endregion
}
