/*
 * Heals every character in the pulsing area once per effect interval, but only while a wave is
 * running, and plays an optional sound when enabled.
 */
using System.Linq;
using UnityEngine;

public class ApplyHealInArea : PulsingAreaOfEffect<CharacterBehaviour>
{
    [SerializeField] private VariableSound healSound;
    
    public float HealPerSecond { get => healPerSecond; set => healPerSecond = value; }
    [SerializeField] private float healPerSecond = 50f;
    private RAGameManager manager;

    protected override void onEnableImpl()
    {
        if (healSound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(healSound, transform.position);
        }

        manager = RAGameManager.FindInstance();
    }

    protected override void tick()
    {
        if (!manager.WaveInfo.IsWaveRunning)
        {
            return;
        }
        // Healing per pulse is scaled by the interval, so 50 per second with a 0.5 second interval
        // gives 25 per pulse; the targets are copied to a list before healing.
        targetsInArea().ToList().ForEach(t => t.Character.Stats.Heal(healPerSecond * EffectInterval));
    }
}
