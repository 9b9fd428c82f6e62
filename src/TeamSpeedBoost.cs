/*
 * Gives every alive survivor in the team, and each survivor added later, a speed-factor buff of 1
 * + 0.01 per owner level. The buff is re-applied to all alive survivors when the owner's level
 * changes. OnDestroy removes it from those still alive.
 */
using UnityEngine;

public class TeamSpeedBoost : MonoBehaviour
{
    private CharacterBehaviour myChar;
    SurvivorManager survivorManager;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.Character.Stats.OnLevelChanged += updateBuffs;
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += addnewBuff;
        updateBuffs(0);
    }

    private void addnewBuff(CharacterBehaviour survivor)
    {
        buff(survivor);
    }

    private void updateBuffs(int level)
    {
        foreach (var s in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            buff(s);
        }
    }

    private void buff(CharacterBehaviour s)
    {
        // Level 5 gives 1.05; keying the buff by this component lets OnDestroy remove it from each
        // survivor.
        s.BuffAccounting.AddBuff(this, BuffType.SpeedFactor, 1f + 0.01f * myChar.Character.Stats.Level);
    }

    private void OnDestroy()
    {
        myChar.Character.Stats.OnLevelChanged -= updateBuffs;
        survivorManager.SurvivorAdded -= addnewBuff;
        foreach (var s in survivorManager.AliveSurvivorsInTeam)
        {
            s.BuffAccounting.RemoveBuff(this, BuffType.SpeedFactor);
        }
    }
}
