using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Spawns a survivor with a random skin and starting weapon, then returns itself to the pool
/// </summary>
public class SurvivorSpawnLoot : MonoBehaviour
{

    /// <summary>
    ///     Special skins here
    /// </summary>
    [SerializeField] private AbstractScriptableObjectList availableSkins;


    public AbstractScriptableObjectList AvailableSkins
    {
        get => availableSkins;
        set => availableSkins = value;
    }

    public event Action<CharacterBehaviour, SurvivorSpawnLoot> SpawnedSurvivor;

    private SurvivorManager manager;

    private bool SpawnOnStart = true;

    /// <summary>
    /// The weapon type will be randomized from the lists
    /// </summary>
    [SerializeField]
    private AbstractScriptableObjectList[] possibleInitialWeaponProviders;
    /// <summary>
    /// Random generator to use, to create deterministic loot with proper seeding
    /// </summary>
    private RandomNumberGeneration.Random randomGeneratorForRun;

    /// <summary>
    /// Would this character be considered special enough
    /// </summary>
    [SerializeField]
    private bool requiresSpecialSkin;

    /// <summary>
    /// The weapon inventory, to be able to use the regular inventory behaviour
    /// </summary>
    [SerializeField]
    private Inventory weaponInventory;




    private void OnEnable()
    {
        if (SpawnOnStart) StartCoroutine(delayedSpawn());
    }

    /// <summary>
    /// Waits one frame before spawning, so singletons and run state set up in other objects' Awake
    /// or Start are ready first.
    /// </summary>
    private IEnumerator delayedSpawn()
    {
        yield return null;
        SpawnCharacter();
    }


    /// <summary>
    /// Spawns with the given skin instead of a random one. The spawner returns itself to the pool
    /// right afterwards, so it runs only once per enable.
    /// </summary>
    public void SpawnCharacterWithForcedSkin(CharacterSkinDefinition skin)
    {
        CreateCharacterWithSkin(skin);
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
    }
    
    private void SpawnCharacter()
    {
        
        var chosenSkin = SkinSelecterHelper.GetRandomFreeSkin(availableSkins, requiresSpecialSkin);
        CreateCharacterWithSkin(chosenSkin);
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
    }

    private void CreateCharacterWithSkin(CharacterSkinDefinition skin)
    {
        // If the team is already at the survivor limit, nothing spawns. The caller still returns
        // this spawner to the pool, so the spawn is dropped rather than retried.
        if (GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Length>= GameObjectSingleton<SurvivorManager>.Instance.MaximumSurvivors)
        {
            return;
        }

        // Uses the run's shared generator so the weapon roll stays deterministic for a seeded run.
        this.randomGeneratorForRun = RunStateFactory.Instance.RandomGeneratorForRun;
        this.manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorManager>();

        
        var character = CharacterGenerator.GenerateRandomCharacter(skin);
        // Records the current wave as the day this survivor was found.
        character.Stats.DayFound = RAGameManager.FindInstance().WaveInfo.WaveNumber;
        RunStateFactory.Instance.AddCharacter(character);
        var spawnedChar = this.manager.SpawnSpecificSurvivorAtPosition(character, this.transform.position);
        
        equipWeapon(spawnedChar);
        
        
        // Listeners get the spawned behaviour and this spawner. This fires before the spawner goes
        // back to the pool.
        this.SpawnedSurvivor?.Invoke(spawnedChar, this);
        
        
        
    }

    private void equipWeapon(CharacterBehaviour charbehav)
    {
        var wave           = RAGameManager.FindInstance().WaveInfo.WaveNumber;
        
        var weaponTypeSpecifications = this.possibleInitialWeaponProviders
            .SelectMany(w=>w.Objects<WeaponTypeSpecification>())
            .ToArray();
        
        // Next(0, Length) picks one spec from all the provider lists combined. If those lists are
        // empty, the index throws.
        var weaponTypeSpecification = weaponTypeSpecifications[this.randomGeneratorForRun.Next(0, weaponTypeSpecifications.Length)];
        var startingWeapon = new InventoryWeapon(weaponTypeSpecification, wave,0);
        
        // The weapon must be in the inventory before it is repaired and assigned, so it follows
        // the regular inventory flow.
        this.weaponInventory.AddToInventory(startingWeapon,true);
        startingWeapon.Repair(true);
        startingWeapon.Assign(charbehav);
    }
}
