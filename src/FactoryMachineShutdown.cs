/*
 * Console that, once a survivor finishes working it, stops the chain generators it controls, swaps
 * its sprite to the shutdown look and raises OnMachineShutdown. When no generators are assigned it
 * stops every generator under its parent FactoryRoom instead. When there is no such room it stops
 * none.
 */
using System;
using __RAScripts.__HelperScripts;
using UnityEngine;

/// <summary>
/// The console that shuts a factory room's machines down once a survivor has worked it.
/// </summary>
public class FactoryMachineShutdown : ProgressLootable, IFactoryHidableMachine
{
    [SerializeField] private FactoryChainGenerator[] machines = new FactoryChainGenerator[0];
    [SerializeField] private SpriteRenderer consoleRenderer;
    [SerializeField] private Sprite shutdownSprite;

    public event Action OnMachineShutdown;

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        // The looter is reassigned only when a different character takes over.
        if (currentLooter != character)
        {
            assignLooter(character);
        }
    }

    protected override void onFinishedLooting()
    {
        FactoryChainGenerator[] toStop = machines;
        if (toStop == null || toStop.Length == 0)
        {
            FactoryRoom room = GetComponentInParent<FactoryRoom>();
            toStop = room != null ? room.GetComponentsInChildren<FactoryChainGenerator>() : new FactoryChainGenerator[0];
        }
        foreach (var machine in toStop)
        {
            if (machine != null)
            {
                machine.StopMachine();
            }
        }
        if (consoleRenderer != null && shutdownSprite != null)
        {
            consoleRenderer.sprite = shutdownSprite;
        }
        OnMachineShutdown?.Invoke();
    }
}
