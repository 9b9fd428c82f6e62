/*
 * Gives the owner a level-scaled chance to make a house it has just looted lootable once more. At
 * each wave start it finds every LootableHouse, records their Repeatable flags and subscribes to
 * their Looted and HouseLeft events. A successful roll sets Repeatable and remembers the house.
 * The house's next loot, or the looter leaving it, restores the recorded flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThiefSkill : MonoBehaviour
{
    CharacterBehaviour myChar;

    public float ThiefChance

    {
        get
        {
            // Level 0 gives 0.02 and level 10 gives 0.22.
            return 0.02f + 0.02f * myChar.Character.Stats.Level;
        }
    }

    RAGameManager gameManager;

    LootableHouse[] lootablesForWave;

    ProgressLootable currentProgressLootable;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += ListenToLootable;
    }

    readonly List<ProgressLootable> alreadyLooted = new List<ProgressLootable>();

    readonly Dictionary<LootableHouse, bool> originalRepeatableFlags = new Dictionary<LootableHouse, bool>();

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= ListenToLootable;
        }
    }

    private void ListenToLootable(int waveNum)
    {
        // Houses are found again each wave, and the recorded flags and the looted list are reset
        // along with them.
        lootablesForWave = FindObjectsOfType<LootableHouse>();
        originalRepeatableFlags.Clear();
        alreadyLooted.Clear();

        foreach (var look in lootablesForWave)
        {
            originalRepeatableFlags.Add(look, look.Repeatable);
            // These handlers are removed first so a house that still exists holds them only once.
            look.Looted -= checkThiefSkill;
            look.HouseLeft -= OnHouseLeft;
            look.Looted += checkThiefSkill;
            look.HouseLeft += OnHouseLeft;
        }
    }
  private void OnHouseLeft(LootableHouse l)
    {
        // Houses not recorded at the last wave start are ignored.
        if (!originalRepeatableFlags.ContainsKey(l))
        {
            return;
        }
        l.Repeatable = originalRepeatableFlags[l];
    }
    void checkThiefSkill(ProgressLootable l)
    {
        // Only loots by this character can roll for the bonus.
        bool isOtherLooter = l.CurrentLooter != myChar;
        bool hasBeenLooted = alreadyLooted.Contains(l);

        // A second loot of a house that won the roll restores its flag; the house stays in
        // alreadyLooted, so it cannot roll again this wave.
        if (hasBeenLooted)
        {
            
            // get rid of "repeatable" status after lootable has been looted by take (thiedSkillTarget)
            LootableHouse loh = l as LootableHouse;
            if (loh != null && originalRepeatableFlags.ContainsKey(loh))
            {
                l.Repeatable = originalRepeatableFlags[loh];
            }
        }


        if (isOtherLooter || hasBeenLooted)
        {
            return;
        }
        var value = Random.Range(0f, 1f);
        if (value > ThiefChance)
        {
            return;
        }
        
        l.Repeatable = true;
        // Recording the house makes its later loots this wave restore the flag instead of rolling.
        alreadyLooted.Add(l as LootableHouse);
    }
}
