/*
 * An activatable that runs one UnityEvent on activation and another after a fixed duration, with a
 * cooldown between activations and a cost exposed through ICost. When readyToActivate is false,
 * activation takes two calls: the first only arms it and raises OnReadyToActivate, and the second
 * fires. OnEnded is invoked at Start, so listeners begin in the ended state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PS.EDI.EventManager;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using ValueType = PS.EDI.EventManager.ValueType;

public class EventBasedActivatable : MonoBehaviour, IActivatable, ICost
{
    [SerializeField]
    private GameBalance.GameEconomyAmount _costToActivate;

    /// <summary>
    /// float.MinValue makes IsReady true from the start.
    /// </summary>
    private float lastActivationTime = float.MinValue;

    [SerializeField]
    private float cooldownTime;

    [SerializeField]
    private string id;

    [SerializeField]
    private UnityEvent OnActivate;

    [SerializeField]
    private UnityEvent OnEnded;

    private bool readyToActivate = true;

    [SerializeField]
    private float duration = 5;
    public bool ReadyToActivate { get => readyToActivate; set => readyToActivate = value; }

    public bool IsReady => Time.time - lastActivationTime > cooldownTime;
    public string Identifier => id;
    public float Cooldown => cooldownTime;
    public event Action<float> OnCoolDownStarted;

    public event Action OnReadyToActivate;
    
    /// <summary>
    /// Sets readyToActivate and raises OnReadyToActivate, but only once the cooldown has passed.
    /// </summary>
    public void NotEnoughResources()
    {
        if (!IsReady)
        {
            return;
        }

        readyToActivate = true;
        OnReadyToActivate?.Invoke();
    }

    [Button("Test Activate")]
    public void Activate()
    {
        if (!IsReady)
            return;

        if (!readyToActivate)
        {
            readyToActivate = true;
            OnReadyToActivate?.Invoke();
                        
            return;
        }

        OnActivate?.Invoke();
        lastActivationTime = Time.time;
        OnCoolDownStarted?.Invoke(cooldownTime);

        // Stopping earlier coroutines restarts the end timer, so the end comes duration seconds
        // after the latest activation.
        StopAllCoroutines();
        StartCoroutine(endRoutine());
    }

    public GameBalance.GameEconomyAmount Cost => _costToActivate;

    private void Start()
    {
        Deactivate();
    }

    [Button("Test Deactivate")]
    private void Deactivate()
    {
        OnEnded?.Invoke();
    }

    private IEnumerator endRoutine()
    {
        yield return new WaitForSeconds(duration);
        Deactivate();
    }
}
