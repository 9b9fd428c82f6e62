/*
 * Run modifier acting as an IChanceSetting. DestroyWithChance reads DestroyChance, which is the
 * inspector value while active and 0 otherwise.
 */
using UnityEngine;

public class SetAutoDestroyChance : AbstractRunModifier, IChanceSetting
{
    [SerializeField]
    private float destroyChance;

    [SerializeField]
    private GameObject go;

    private bool isActive;

    public float DestroyChance
    {
        get
        {
            if (isActive)
            {
                return destroyChance;
            }
            return 0;
        }
    }

    public override void ActivateModifier()
    {
        isActive = true;
    }

    public override void DisableModifier()
    {
        isActive = false;
    }
}
