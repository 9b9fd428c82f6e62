/*
 * Run modifier whose Modifier property returns the inspector factor only while active and 0
 * otherwise, so AdjustSpawnZombiesUntilDestruction adds nothing while it is off.
 */
using UnityEngine;

public class MoreBurgerBosses : AbstractRunModifier
{
    [SerializeField]
    private float modifier;

    private bool isActive;

    public float Modifier
    {
        get
        {
            if (isActive)
            {
                return modifier;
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
