/*
 * Moves a gate between closed and open target transforms, either tweened with DOTween or snapped
 * instantly. On GUI state changes, the first Base snaps the gate closed and later Base states snap
 * it open. GoingToGame tweens it open for missions that need an open gate. When the survivor truck
 * arrives at base, the gate closes after a configured delay.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class GateController : MonoBehaviour
{
    [SerializeField]
    private Transform gate;
    [SerializeField]
    private Transform closedTarget;
    [SerializeField]
    private Transform openTarget;
    [SerializeField]
    private Ease easeType;
    [SerializeField]
    private float tweenDuration = 1;
    [SerializeField]
    private float closeDelayOnArrriveAtBase;

    private GUIStateManager guiStateManager;
    private SurvivorTruck truck;

    private Boolean firstNight = true;
    /// <summary>
    /// Set after a Base state is handled, so repeated Base notifications do nothing until a mission
    /// needing the open gate clears it.
    /// </summary>
    private Boolean ignoreBaseState;

    void Start()
    {
        guiStateManager = GameObjectSingleton<GUIStateManager>.Instance;
        guiStateManager.OnStateChange += OnStateChange;
        truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
        truck.OnArrivedAtBase += OnArrivedAtBase;
        
        // Applies the start state directly. A Base raised by GUIStateManager either comes before
        // this subscription or is skipped by ignoreBaseState.
        OnStateChange(GUIState.Base);
    }

    private void OnDestroy()
    {
        if (guiStateManager != null)
        {
            guiStateManager.OnStateChange -= OnStateChange;
        }

        if (truck != null)
        {
            truck.OnArrivedAtBase -= OnArrivedAtBase;
        }
    }

    private void OnArrivedAtBase()
    {
        DOVirtual.DelayedCall(closeDelayOnArrriveAtBase, delegate
        {
            SetGateOpen(false);
        });
    }
    
    private void OnStateChange(GUIState state)
    {
        var currentMission = RAGameManager.FindInstance().MissionManager.SelectedMission;

        if (state == GUIState.Base)
        {
            if (ignoreBaseState)
            {
                return;
            }

            SetGateOpen(!firstNight, true);
            firstNight = false;
            ignoreBaseState = true;
        }
        else if (state == GUIState.GoingToGame)
        {
            if (currentMission is INeedsOpenGateMission)
            {
                SetGateOpen(true);
                ignoreBaseState = false;
            }
        }
    }

    public void SetGateOpen(Boolean open, Boolean instant = false)
    {
        // Stops any running gate tween so it cannot override an instant snap or the new tween.
        gate.DOKill();
        Vector3 targetLocation = open ? openTarget.position : closedTarget.position;
        if (instant)
        {
            gate.position = targetLocation;
            return;
        }
        gate.DOMove(targetLocation, tweenDuration).SetEase(easeType);
    }
}
