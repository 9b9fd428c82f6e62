/*
 * Slows every enemy that has EntityBuffs by applying a SpeedFactor buff keyed to this gas once per
 * second while active, with a timed freeze effect on each enemy. StopGas removes the buff from
 * every accounting it touched and ends the loop. Calling ActivateGas again stops the running loop
 * and starts over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlowGas : MonoBehaviour
{
    [SerializeField]
    private Animator gasAnimator;

    [SerializeField]
    private float freezeDuration;

    [SerializeField]
    private GameObject freezeEffect;

    private bool freezeActive;

    [SerializeField]
    private VariableSound freezeSound;
    /// <summary>
    /// Every buff accounting that received this gas's buff, kept so StopGas can remove it.
    /// </summary>
    private readonly List<IBuffAccounting> modifiedBuffs = new List<IBuffAccounting>();

    public void ActivateGas()
    {
        StopAllCoroutines();
        // Setting the bool to false and then true restarts the animator state.
        gasAnimator.SetBool("Gas", false);
        gasAnimator.SetBool("Gas", true);

        GameObjectSingleton<SoundSpawner>.Instance.PlaySound(freezeSound);
        StartCoroutine(freezeZombies());
    }

    public void StopGas()
    {
        foreach (var buff in modifiedBuffs)
        {
            buff.RemoveBuff(this, BuffType.SpeedFactor);
        }
        modifiedBuffs.Clear();

        gasAnimator.SetBool("Gas", false);
        // The loop ends at its next check, after the current one-second wait.
        freezeActive = false;
    }

    private IEnumerator freezeZombies()
    {
        freezeActive = true;
        while (freezeActive)
        {
            var stupidsWithBuffs = GameObjectSingleton<KillObserver>.Instance.AllStupidEnemies.Select(e => e.GetComponent<EntityBuffs>()).Where(e => e != null).ToArray();
            foreach(var buffs in stupidsWithBuffs)
            {
                buffs.BuffAccounting.AddBuff(this, BuffType.SpeedFactor, default);
                // The effect is parented to the enemy and destroyed after freezeDuration.
                Destroy(Instantiate(freezeEffect, buffs.transform),freezeDuration);
                modifiedBuffs.Add(buffs.BuffAccounting);
            }

            yield return new WaitForSeconds(1);
        }
    }
}
