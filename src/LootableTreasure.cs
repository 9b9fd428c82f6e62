/*
 * A treasure that exists only when an alive survivor's MaxLevelSkillId matches the required skill;
 * it then holds level + 1 copies of the loot prefab, and otherwise it destroys itself at start.
 * Finishing looting hides the visual holder, and starting to unlock assigns the looter.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootableTreasure : ProgressLootable
{
    [SerializeField] private AbstractCharacterSkill neccessarySkill;
    [SerializeField] private GameObject prefabLoot;

    [SerializeField] private GameObject visualLootHolder;

    private void Start()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            // The first matching survivor sets the count: level 2 gives 3 copies.
            if (survivor.Character.Stats.MaxLevelSkillId == neccessarySkill.SkillId)
            {
                List<GameObject> objects = new List<GameObject>();
                for (int i = 0; i < survivor.Character.Stats.Level + 1; i++)
                {
                    objects.Add(prefabLoot);
                }
                ContainedPrefabs = objects.ToArray();
                return;
            }
        }
        Destroy(gameObject);
    }

    protected override void onFinishedLooting()
    {
        visualLootHolder.SetActive(false);
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
