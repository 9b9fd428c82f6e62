/*
 * Scene-side owner of one PowerSlot, created on first access and bound to the serialized energy
 * type. It also looks up the Usable for a given power.
 */
using System.Linq;
using UnityEngine;

public class SpecialPowerSlotProxy : MonoBehaviour
{
    private PowerSlot _slot;

    public PowerSlot Slot => _slot ??= new PowerSlot(EnergyTypeToUse);

    [SerializeField] private EnergyType energyType;

    public EnergyType EnergyTypeToUse => energyType;

    private void Start()
    {
        // The energy is cleared once, at start.
        energyType.ClearEnergy();
    }


    public static Usable SearchUsableForPower(SpecialPowerDefinition power)
    {
        // Returns the first usable whose token type is the given power, or null if none matches.
        return GameObjectSingleton<SpecialPowerSlotManager>.Instance.SpecialPowerUsables.FirstOrDefault(
            u => u.TokenType == power
        );
    }
}
