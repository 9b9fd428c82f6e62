/*
 * Builds a mod that spawns a configured prefab a set number of times whenever the weapon raises
 * its reload event. The factory truncates the "amount" input to an int, and the mod stores it as a
 * float loop bound. Apply caches the character for positioning, and Detach removes the reload
 * handler.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;


public class InstantiateOnReloadModFactory : AbstractWeaponModFactory
{
    private const string amount = "amount";

    [SerializeField] private GameObject prefab;
    [SerializeField] private bool useCharacterPos;

    public override string[] RequiredModParameters()
    {
        return new[] { amount };
    }

    public override IWeaponMod CreateInstance(WeaponModInput[] input)
    {
        return new InstantiateOnReloadMod(findAmountInput(input),prefab, useCharacterPos);
    }

    private static int findAmountInput(WeaponModInput[] input)
    {
        return (int)input.First(i => i.name == amount).value;
    }

    public override bool CanBeUsedMultipleTimes()
    {
        if (IsEffectMod) return false;
        return true;
    }


};

public class InstantiateOnReloadMod : IWeaponMod
{
    private readonly float amount;
    private bool useCharacterPos;
    private CharacterBehaviour character;
    private GameObject prefab;
    private ContactFilter2D contactFilter2D;

    public InstantiateOnReloadMod(int amount, GameObject prefab, bool useCharacterPos)
    {
        
        contactFilter2D = new ContactFilter2D().NoFilter();
        this.prefab = prefab;
        this.amount = amount;
        this.useCharacterPos = useCharacterPos;
    }

    public void Apply(WeaponInstance weapon)
    {
        character = weapon.Character;
        weapon.IsReloading += onReload;
    }

    private void onReload()
    {
        
        // Runs amount times, so 3 spawns three copies and 0 or a negative value spawns none.
        for (int i = 0; i < amount; i++)
        {
            if (useCharacterPos)
            {
                // Every copy spawns at the same character position with no rotation.
                Object.Instantiate(prefab, character.Position, Quaternion.identity);
            }
            else
            {
                // Without a position, each copy takes the prefab's own transform values, so all
                // copies overlap.
                Object.Instantiate(prefab);
            }
            
        }
    }

    public void Detach(WeaponInstance weapon)
    {
        weapon.IsReloading -= onReload;
    }

    
};
