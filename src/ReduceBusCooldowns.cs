/*
 * Shortens the truck manager's cooldown and engine start time as the owning character levels up,
 * and restores the values captured at Start when destroyed. The reductions apply only after the
 * first level change, because Start does not call reduceBusTimes.
 */
using UnityEngine;

public class ReduceBusCooldowns : MonoBehaviour
{
    private float defaultCooldownTime;
    private float defaultStartUpTime;
    private CharacterBehaviour myChar;
    private BackToTruckManager truckManager;

    private void Start()
    {
        truckManager = GameObjectSingleton<BackToTruckManager>.Instance;
        myChar = GetComponentInParent<CharacterBehaviour>();
        myChar.Character.Stats.OnLevelChanged += reduceBusTimes;
        defaultCooldownTime = truckManager.InitialCooldown;
        defaultStartUpTime = truckManager.EngineStartDuration;
    }

    private void reduceBusTimes(int obj)
    {
        // Each result is computed from the captured defaults, so reductions never stack. Example:
        // a default of 30 at level 2 gives 30 − (3 + 6) = 21, clamped to the range 0–30.
        truckManager.InitialCooldown = Mathf.Clamp(defaultCooldownTime - (3 + myChar.Character.Stats.Level * 3), 0,
            defaultCooldownTime);

        // The time drops by 0.15 per level plus 0.15: a default of 2 at level 3 gives 2 − 0.6 =
        // 1.4.
        truckManager.EngineStartDuration = Mathf.Clamp(defaultStartUpTime - (1 + myChar.Character.Stats.Level) * 0.15f, 0,
            defaultCooldownTime);
    }

    private void OnDestroy()
    {
        if (myChar != null && myChar.Character != null)
        {
            myChar.Character.Stats.OnLevelChanged -= reduceBusTimes;
        }

        if (truckManager != null)
        {
            truckManager.InitialCooldown = defaultCooldownTime;
            truckManager.EngineStartDuration = defaultStartUpTime;
        }
    }
}
