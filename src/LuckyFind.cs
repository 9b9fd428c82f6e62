/*
 * Builds a mod that, with a set chance per kill by the wielding character, shows a feedback sprite
 * at the victim and spawns one randomly picked prefab there. The factory passes its serialized
 * prefab list and sprite along with the "chance" input. Apply looks up the feedback manager and
 * the KillObserver singleton and subscribes, and Detach unsubscribes.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class LuckyFindModFactory : AbstractWeaponModFactory
{
    private const string chance = "chance";

    [SerializeField] private GameObject[] possiblePrefabs;
    [SerializeField] private Sprite sprite;

    public override string[] RequiredModParameters()
    {
        return new[] { chance };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new LuckyFind(possiblePrefabs, findAmountInput(input), sprite);
    }

    private static float findAmountInput(WeaponModInput[] input)
    {
        return input.First(i => i.name == chance).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }
};

public class LuckyFind : IWeaponMod
{
    
    private readonly float chance;
    private GameObject[] prefabsToSpawn;
    private WeaponInstance weaponInstance;
    private KillObserver killObserver;
    private Sprite sprite;
    private CharacterBehaviour myCharacter;
    private ItemFeedbackManager feedbackManager;

    public LuckyFind(GameObject[] prefabs, float value, Sprite sprite)
    {
        prefabsToSpawn = prefabs;
        chance = value;
        this.sprite = sprite;
    }

    public void Apply(WeaponInstance weapon)
    {
        weaponInstance = weapon;
        feedbackManager = Object.FindObjectOfType<ItemFeedbackManager>();
        killObserver = GameObjectSingleton<KillObserver>.Instance;
        killObserver.DestroyedDamagable += onKill;
        myCharacter = weapon.Character;
    }

    private void onKill(IDamagable damagable, IDamageDealer damageDealer)
    {
        // The float overload of Random.Range can return either bound, so a chance of 0.3 succeeds
        // about 30% of the time and a chance above 1 always succeeds.
        if (damageDealer == myCharacter && Random.Range(0f, 1f) < chance)
        {
            feedbackManager.PlaceWorldFeedback(sprite, 1.5f, damagable.Position, null);
            // The int overload excludes its upper bound, so any index from 0 to Length-1 can be
            // picked. An empty array leaves no valid index.
            var prefab = prefabsToSpawn[Random.Range(0, prefabsToSpawn.Length)];
            SpawnPrefabsInRadius.SpawnPrefabs(damagable.Position, 1, new[] { prefab }, 1f, false);
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        killObserver.DestroyedDamagable -= onKill;
    }
};
