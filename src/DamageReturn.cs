/*
 * Sends part of the damage its character receives back to the dealer, scaled by returnFactor. On
 * every hit it also shows the item's icon as feedback over the damaged entity.
 */
using UnityEngine;

public class DamageReturn : MonoBehaviour
{
    private CharacterBehaviour myCharacter;
    [SerializeField] private float returnFactor;

    public float ReturnFactor
    {
        get => returnFactor;
        set => returnFactor = value;
    }

    [SerializeField] private BaseItemDefinition itemRef;
    [SerializeField] private float feedbackShowTime;

    private ItemFeedbackManager itemFeedbackManager;

    // Set while a reflected hit is being dealt, so that a reflected hit is not reflected again.
    private static bool isReturningDamage;

    void OnEnable()
    {
        myCharacter = GetComponent<CharacterBehaviour>();
        myCharacter.ReceivedDamage += ReceivedDamage;
    }

    void OnDisable()
    {
        // Skips unsubscribing when no character was found.
        if (myCharacter == null)
        {
            return;
        }

        myCharacter.ReceivedDamage -= ReceivedDamage;
    }

    private void ReceivedDamage(IDamagable damagable, Damage damage)
    {
        // The manager is looked up on the first hit and cached.
        if (itemFeedbackManager == null)
        {
            itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
        }

        itemFeedbackManager.PlaceWorldFeedbackOnPivot(itemRef.Icon, feedbackShowTime, (damagable as MonoBehaviour).transform, false);

        // The flag is static and shared by every DamageReturn, so no instance reflects while any
        // reflection is in progress. This stops two reflectors from bouncing damage back and
        // forth.
        if (isReturningDamage)
        {
            return;
        }

        // For example, 20 damage with a returnFactor of 0.25 sends 5 back.
        var returnDamage = damage;
        returnDamage.damage *= returnFactor;
        isReturningDamage = true;
        // Only a dealer that is an IDamagable receives damage; any other dealer is skipped by the
        // null-conditional call.
        try
        {
            (damage.dealer as IDamagable)?.DealDamage(returnDamage);
        }
        finally
        {
            // Reset in finally so that an exception in DealDamage cannot leave reflection switched
            // off.
            isReturningDamage = false;
        }
    }
}
