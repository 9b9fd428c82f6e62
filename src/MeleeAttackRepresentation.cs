using DG.Tweening;
using UnityEngine;

/// <summary>
/// Shows a melee swing towards the target point and, for the length of the swing, turns on the
/// weapon's collision damager with the swing's damage.
/// </summary>
public class MeleeAttackRepresentation : MonoBehaviour
{
    [SerializeField] private ParticleSystem slashParticles;
    [SerializeField] private WeaponCollisionDamager weaponDamager;
    [SerializeField] private float swingDuration = 0.2f;

    private Tween swingEndTween;

    private void Awake()
    {
        if (slashParticles == null)
            slashParticles = GetComponentInChildren<ParticleSystem>();
    }

    private void OnDisable()
    {
        swingEndTween?.Kill();
        if (weaponDamager != null)
            weaponDamager.SetInActive();
    }

    public void ShowMeleeAttack(Vector3 targetPosition, Damage damage, WeaponInstance weapon)
    {
        var origin = transform.position;
        var direction = targetPosition - origin;
        if (direction.sqrMagnitude > 0f)
        {
            var angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0f, 0f, angle);
        }

        var showTrail = weapon == null || weapon.WeaponType.WeaponInformation.ShowMeleeTrail;
        if (showTrail && slashParticles != null)
            slashParticles.Play();

        if (weaponDamager == null)
        {
            var character = GetComponentInParent<CharacterBehaviour>();
            weaponDamager = character != null ? character.GetComponentInChildren<WeaponCollisionDamager>() : null;
        }

        if (weaponDamager == null)
            return;

        // The blade is in the world only while it swings, so each swing touches anew what it meets.
        var blade = weaponDamager.GetComponent<Collider2D>();
        var keepBlade = weapon != null && weapon.WeaponType.WeaponInformation.DealsAllwaysDamage;
        if (blade != null)
            blade.enabled = true;
        weaponDamager.SetActive(damage);
        swingEndTween?.Kill();
        swingEndTween = DOVirtual.DelayedCall(swingDuration, () =>
        {
            weaponDamager.SetInActive();
            if (blade != null && !keepBlade)
                blade.enabled = false;
        }, false);
    }
}
