/*
 * Scales up the start size of the sibling melee representation's particle system while this
 * component is enabled. On disable or destroy, it puts the size multiplier back to 1.
 */
using UnityEngine;

public class MuzzleFlashModifier : MonoBehaviour
{
    [SerializeField] float multiplier;
    ParticleSystem muzzleParticle;


    void OnEnable()
    {
        // The particle system is found through the parent, so this object must sit beside a
        // MeleeAttackRepresentation that has a child ParticleSystem.
        muzzleParticle = transform.parent.GetComponentInChildren<MeleeAttackRepresentation>().GetComponentInChildren<ParticleSystem>();

        var mainModule = muzzleParticle.main;

        mainModule.startSizeMultiplier = 3;
    }

    void OnDestroy()
    {
        cleanup();
    }

    void OnDisable()
    {
        cleanup();
    }

    private void cleanup()
    {
        // Guards the case where OnEnable never ran or failed to find the particles.
        if (muzzleParticle == null)
        {
            return;
        }
        var mainModule = muzzleParticle.main;
        mainModule.startSizeMultiplier = 1;
    }
}
