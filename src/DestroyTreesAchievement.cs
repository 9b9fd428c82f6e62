/*
 * Unlocks when every DestroyableTree present at the moment the truck starts unloading characters
 * has been fully destroyed. Gameplaystarted hooks the truck event, and OnUnloadCharacters
 * snapshots the trees and subscribes to their damage. Each fully damaged tree is unsubscribed and
 * removed, and the list becoming empty sets destroyedEnough.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class DestroyTreesAchievement : AbstractGameplayAchievement
{
    private List<IDamagable> trees = null;
    private SurvivorTruck truck = null;

    private bool destroyedEnough = false;
    protected override void Gameplaystarted()
    {
        Cleanup();
        truck = FindObjectOfType<SurvivorTruck>();
        truck.OnStartedUnloadingCharacters+= OnUnloadCharacters;
    }

    protected override void Cleanup()
    {
        // The check runs before unsubscribing, so a flag already set during the run still unlocks
        // at cleanup.
        CheckAchievement();
        if (trees != null)
        {
            foreach (IDamagable tree in trees)
            {
                if (tree != null)
                {
                    tree.ReceivedDamage -= OnTreeDamage;
                }
            }
        }
        if (truck != null)
        {
            truck.OnStartedUnloadingCharacters -= OnUnloadCharacters;
        }
    }

    private void OnUnloadCharacters()
    {
        trees = FindObjectsOfType<DestroyableTree>().Select((t) => t as IDamagable).ToList();
        foreach (IDamagable tree in trees)
        {
            tree.ReceivedDamage+=OnTreeDamage;
        }
    }

    private void OnTreeDamage(IDamagable tree,Damage damage)
    {
        // Partial damage is ignored; only a tree reporting IsCompletelyDamaged counts.
        if (!tree.IsCompletelyDamaged) { return; }
        tree.ReceivedDamage -= OnTreeDamage;
        trees.Remove(tree);
        if (trees.Count == 0)
        {
            destroyedEnough = true;
            CheckAchievement();
        }
    }

    public override void CheckAchievement()
    {
        if (destroyedEnough)
        {
            Unlocked = true;
        }
    }
}
