/*
 * Attaches a ModifyHpWhenPickingUp component, set up with the thorny prefab and a modify amount of
 * -1, to each survivor added after activation. Every added component is tracked, so Disable can
 * stop listening for new survivors and destroy them.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Daily;

public class ThornyScrapMod : AbstractDailyGameModifier
{
    #region Members

    /// <summary>
    /// Components this modifier attached; cleared on activation and destroyed on disable.
    /// </summary>
    private readonly HashSet<ModifyHpWhenPickingUp> addedHpChanges = new HashSet<ModifyHpWhenPickingUp>();
    [SerializeField] private GameObject thornyPrefab;

    private SurvivorManager survivorManager;

    #endregion

    #region OverrideMethods

    public override void ActivateModifier()
    {
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        addedHpChanges.Clear();
        if (survivorManager != null)
        {
            survivorManager.SurvivorAdded += OnSurvivorAdded;
        }
    }

    public override void DisableModifier()
    {
        if (survivorManager != null)
        {
            survivorManager.SurvivorAdded -= OnSurvivorAdded;
        }

        foreach (var modifier in addedHpChanges)
        {
            // Unity's null check is true once a component has been destroyed, for example with its
            // survivor; such entries are skipped.
            if (modifier != null)
            {
                Destroy(modifier);
            }
        }

        addedHpChanges.Clear();
    }

    #endregion

    #region Callbacks

    private void OnSurvivorAdded(CharacterBehaviour addedCharacter)
    {
        var hpModifier = addedCharacter.gameObject.AddComponent<ModifyHpWhenPickingUp>();
        hpModifier.Setup(addedCharacter, thornyPrefab);
        // Set after Setup, so this value wins over anything Setup may have written.
        hpModifier.modifyAmount = -1;
        addedHpChanges.Add(hpModifier);
    }

    #endregion
}
