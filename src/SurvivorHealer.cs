/*
 * Heals one survivor at a chosen position: the forced target if one is set, otherwise the living
 * team survivor with the lowest health within 2 units. As IPositionModifier it moves the check
 * onto the forced target, and as IPositionValidator it defers to SurvivorHealerValidator, which
 * itself uses charactersInRange and ForcedNextTarget. Each heal spawns particles that follow the
 * target and raises both events.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SurvivorHealer : MonoBehaviour, IPositionValidator, IPositionModifier
{
    [SerializeField]
    AttachableParticleSystem healParticles;

    [SerializeField]
    private int healAmount = 50;

    [SerializeField]
    private float healMultiplier = 1f;

    [SerializeField]
    SurvivorHealerValidator validator;

    public event Action<Vector3> OnSuccessfulHeal;

    public event Action<CharacterBehaviour> OnCharacterHealed;

    /// <summary>
    /// Reused by every charactersInRange call, so its contents change on the next call.
    /// </summary>
    private readonly List<CharacterBehaviour> cachedResult = new List<CharacterBehaviour>();

    /// <summary>
    ///     If set, the next heal action will target this character instead of any other
    ///     Will be unset after the <see cref="HealAtPosition"/> call is used.
    /// </summary>
    public CharacterBehaviour ForcedNextTarget { get; set; }

    public int HealAmount { get => healAmount; set => healAmount = value; }

    public float HealMultiplier { get => healMultiplier; set => healMultiplier = value; }

    // heal amount set when the ability is initially activated, we're inversely using it to overwrite a configurable heal amount once
    public int TempOverrideHealAmount { get; set; }

    public bool ValidPosition(Vector3 pos)
    {
        return validator.ValidPosition(pos);
    }

    /// <summary>
    /// With a forced target, the chosen position is replaced by that character's grid position
    /// before validation.
    /// </summary>
    public Vector3 ModifyPositionBeforeValidCheck(Vector3 pos)
    {
        if (ForcedNextTarget == null)
        {
            return pos;
        }

        return ForcedNextTarget.OnGridPosition;
    }

    public void HealAtPosition(Vector3 pos)
    {
        CharacterBehaviour target = null;

        if (ForcedNextTarget != null)
        {
            target = ForcedNextTarget;
            ForcedNextTarget = null;
        }
        else
        {
            // Picks the lowest current health in range, or null if nobody is in range.
            target = charactersInRange(pos)
                .OrderBy(c => c.Character.Stats.CurrentHealth).FirstOrDefault();
        }


        if (target == null)
            return;

        // A positive override is used once and then reset, so the next heal uses HealAmount again.
        if (TempOverrideHealAmount > 0)
        {
            target.Character.Stats.Heal(TempOverrideHealAmount);
            TempOverrideHealAmount = 0;
        }
        else
        {
            // E.g. 50 with a multiplier of 1.3 heals 65.
            target.Character.Stats.Heal(Mathf.RoundToInt(HealAmount * healMultiplier));
        }

        var particle = Instantiate(healParticles);
        var transform = particle.transform;
        // Resets rotation and scale so the particles ignore the prefab's transform values.
        transform.eulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
        particle.FollowTransform(target.transform);
        
        OnSuccessfulHeal?.Invoke(target.OnGridPosition);
        OnCharacterHealed?.Invoke(target);
    }

    public IEnumerable<CharacterBehaviour> charactersInRange(Vector3 pos)
    {
        cachedResult.Clear();

        var characters = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
        pos.z = 0;

        foreach (var character in characters)
        {
            // A squared distance below 4 means closer than 2 units; the position's z is set to 0
            // first.
            if ((character.Position - pos).sqrMagnitude < 4)
            {
                cachedResult.Add(character);
            }
        }

        return cachedResult;
    }
}
