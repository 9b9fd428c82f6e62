/*
 * Run specialization that is unlocked once any game has been won or the player level exceeds 2.
 */
using UnityEngine;

public class ChaosRunSpecialization : RunSpecialization
{
   public override bool IsUnlocked => GameObjectSingleton<WinsTracker>.Instance.TotalGamesWon > 0 || Leveling.Level > 2;

    [SerializeField]
    private RunSpecializationList list;
}
