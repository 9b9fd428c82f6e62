/*
 * Character boost that spawns prefabs near the character every timeBetweenDrops seconds while a
 * wave runs, using a looping delayed tween that is killed on disable.
 */
using DG.Tweening;
using UnityEngine;

public class LeaderDropEnergy : AbstractCharacterBoostEffect
{
    [SerializeField]
    GameObject[] prefab;

    [SerializeField]
    float timeBetweenDrops;

    [SerializeField]
    private string description;
    public override string Description => string.Format(Loca.Get(description), timeBetweenDrops.ToString());

    /// <summary>
    /// The asset holds one character and one tween, so activating it again replaces both
    /// references.
    /// </summary>
    CharacterBehaviour myCharacter;
    private Tween dropTween;
    private RAGameManager gameManager;

    public override void ActivateBoostForCharacter(CharacterBehaviour character)
    {
        myCharacter = character;
        gameManager = RAGameManager.FindInstance();
        StartDropping();
    }

    private void StartDropping()
    {
        // SetLoops(-1) repeats the delay forever; outside waves the timer keeps running but
        // nothing spawns.
        dropTween = DOVirtual.DelayedCall(timeBetweenDrops, () => 
        {
            if(gameManager.WaveInfo.IsWaveRunning)
                SpawnPrefabsInRadius.SpawnPrefabs(myCharacter.Position, 1, prefab, 3f, false);
        }).SetLoops(-1);
    }

    public override void DisableBoostForCharacter(CharacterBehaviour character)
    {
        StopDropping();
    }

    private void StopDropping()
    {
        // Needs an earlier activation, because dropTween starts out null.
        dropTween.Kill();
    }
}
