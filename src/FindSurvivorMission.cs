/*
 * Event mission that spawns a survivor from a prefab after the loading-screen sequence and sees it
 * into the base. The spawned SurvivorSpawnLoot raises SpawnedSurvivor, and the handler then makes
 * the survivor sprint, schedules its level-up and opens the gate. A polling loop waits until the
 * survivor passes the entrance, then ends the sprint, closes the gate and reports the event
 * finished. Activatable holds only while the team is below MaximumSurvivors.
 */
using DG.Tweening;
using UnityEngine;

public class FindSurvivorMission : GenericEventMission, ILockableMission
{
    private readonly GameObject survivorPrefab;

    private int amountToGive;

    private readonly string locaDescription;

    private readonly string name;

    private readonly int survivorLevel;

    private readonly Transform targetPoint;

    private readonly GateController Gate;

    public override string NameKey => name;

    public override string Name => Loca.Get(NameKey);

    public override string Description => Loca.Get(locaDescription);

    public override Sprite Picture { get; }

    public bool Activatable => GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Length < GameObjectSingleton<SurvivorManager>.Instance.MaximumSurvivors;

    public FindSurvivorMission(GameObject survivor, Sprite picture, Transform baseEntrance, GateController gate, int level, string locaName, string locaDesc, string id)
    {
        survivorPrefab = survivor;
        Picture = picture;
        survivorLevel = level;
        locaDescription = locaDesc;
        name = locaName;
        MissionId = id;
        targetPoint = baseEntrance;
        Gate = gate;
    }

    public override void StartMission()
    {
        System.Action finished = delegate
        {
            SurvivorSpawnEventLocation survivorSpawnEventLocation = Object.FindObjectOfType<SurvivorSpawnEventLocation>();
            // Spawns at the scene's SurvivorSpawnEventLocation. The mission only continues once
            // this loot object raises SpawnedSurvivor.
            SurvivorSpawnLoot spawnLoot = Object.Instantiate(survivorPrefab, survivorSpawnEventLocation.transform.position, Quaternion.identity).GetComponentInChildren<SurvivorSpawnLoot>();
            spawnLoot.SpawnedSurvivor += OnSurvivorSpawned;
        };
        DoAfterLoadingScreen(finished);
    }

    private void OnSurvivorSpawned(CharacterBehaviour survivor, SurvivorSpawnLoot spawnLoot)
    {
        ActivateSprinting(survivor);
        levelUpAfterSpawn(survivor, spawnLoot);
        Gate.SetGateOpen(true, false);
    }

    /// <summary>
    /// Waits 0.1 s before reading the survivor's CharacterRank, then applies survivorLevel silent
    /// level increases. A survivorLevel of 0 leaves the rank as it spawned.
    /// </summary>
    private void levelUpAfterSpawn(CharacterBehaviour survivor, SurvivorSpawnLoot spawnLoot)
    {
        DOVirtual.DelayedCall(0.1f, delegate
        {
            CharacterRank rank = survivor.GetComponentInChildren<CharacterRank>();
            for (int i = 0; i < survivorLevel; i++)
            {
                rank.IncreaseLevelWithoutEffect();
            }
            spawnLoot.SpawnedSurvivor -= levelUpAfterSpawn;
        });
    }

    private void ActivateSprinting(CharacterBehaviour character)
    {
        character.IsRunning = true;
        // The buff is keyed by this mission instance. StopSprinting passes the same instance to
        // RemoveBuff to take this 1.5 speed buff off again.
        character.BuffAccounting.AddBuff(this, (int)BuffType.MovementSpeed, 1.5f);
        WaitToBeInBase(character);
    }

    /// <summary>
    /// Polls every 0.5 s. The survivor counts as inside once its x is at or beyond the entrance's
    /// x. With the entrance at x 10, a survivor at x 9.8 schedules another check, and one at x 10
    /// ends the event.
    /// </summary>
    private void WaitToBeInBase(CharacterBehaviour character)
    {
        if (character.transform.position.x < targetPoint.position.x)
        {
            DOVirtual.DelayedCall(0.5f, delegate
            {
                WaitToBeInBase(character);
            });
            return;
        }
        StopSprinting(character);
        Gate.SetGateOpen(false, false);
        RAGameManager.FindInstance().MarkEventFinished();
    }

    private void StopSprinting(CharacterBehaviour character)
    {
        character.BuffAccounting.RemoveBuff(this, (int)BuffType.MovementSpeed);
        character.IsRunning = false;
    }
}
