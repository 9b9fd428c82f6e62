/*
 * Gives the parent character a level-scaled chance to spawn an extra part item from the pool at
 * its position whenever it collects currency that contains parts. Items it spawned are tracked, so
 * picking them up does not roll again and bonus drops cannot chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class LooterSkill : MonoBehaviour
{
    private AbstractCurrencyLoot lastLoot;

    /// <summary>
    /// 1% at level 0, rising by 1% per level: level 9 gives 10%.
    /// </summary>
    private float SkillChance => 0.01f + 0.01f * characterBehaviour.Character.Stats.Level;
    private CharacterLoot characterLoot;
    [SerializeField] private GameObject partItem;
    private CharacterBehaviour characterBehaviour;

    private readonly HashSet<GameObject> myGeneratedItems = new HashSet<GameObject>();

    private void Start()
    {
        characterLoot = GetComponentInParent<CharacterLoot>();
        characterBehaviour = GetComponentInParent<CharacterBehaviour>();
        characterLoot.AddedCurrency += didLootScrapItem;
    }

    private void OnDestroy()
    {
        if (characterLoot != null)
        {
            characterLoot.AddedCurrency -= didLootScrapItem;
        }
    }

    private void didLootScrapItem(GameObject currencyItem, GameBalance.GameEconomyAmount gameEconomyAmount)
    {
        // Each spawned item is removed from the set when it is picked up, so it is skipped exactly
        // once.
        if (myGeneratedItems.Contains(currencyItem))
        {
            myGeneratedItems.Remove(currencyItem);
            return;
        }
        if (Random.value > SkillChance)
        {
            return;
        }
        if (gameEconomyAmount.Parts < 1)
        {
            return;
        }

        var createdObject = GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(partItem.transform, p =>
        {
            p.SetPositionAndRotation(transform.position, Quaternion.identity);
        });
        myGeneratedItems.Add(createdObject.gameObject);
    }
}
