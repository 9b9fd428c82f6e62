/*
 * Looting picks one random LootContent, scatters that many copies of its loot prefab within radius
 * 3 of the gift, shakes the gift's scale and plays the loot animation.
 */
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;

public class ChristmasGift : AbstractCurrencyLoot
{
    [SerializeField]
    private LootContent[] possibleContent;

    protected override void lootImpl()
    {
        // possibleContent must hold at least one entry for this pick to succeed.
        LootContent content = possibleContent[Random.Range(0, possibleContent.Length)];
        SpawnPrefabsInRadius.SpawnPrefabs(myTransform.position, content.amount, new []{content.loot}, 3f, false);
        myTransform.DOShakeScale(0.25f, 0.2f, 0, 0f, true);
        lootAnimation();
    }
}
