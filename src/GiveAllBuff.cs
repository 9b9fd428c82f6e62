/*
 * Adds each configured buff to every alive survivor in the team and removes them again, using this
 * component as the source of each buff.
 */
using UnityEngine;

/// <summary>
/// Give all survivors a buff.
/// </summary>
public class GiveAllBuff : MonoBehaviour
{
    [SerializeField] private BuffStruct[] buffs;

    public void DoBuff()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            foreach (var buff in buffs)
            {
                survivor.BuffAccounting.AddBuff(this, (int) buff.type, buff.amount);
            }
        }
    }

    /// <summary>
    /// The alive list is read again here, so it may contain other survivors than it did when DoBuff
    /// ran.
    /// </summary>
    public void EndBuff()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            foreach (var buff in buffs)
            {
                survivor.BuffAccounting.RemoveBuff(this, (int) buff.type);
            }
        }
    }
}
