/*
 * Raises a multiplier by one on each increaseMultiplier call and restarts a cooldown coroutine. If
 * the cooldown passes with no further increase, MultiplierReset reports the value reached and
 * Value drops back to 1. Every change to Value raises MultiplierChanged.
 */
using System.Collections;
using UnityEngine;

public class Multiplier : MonoBehaviour
{
    [SerializeField] private float coolDown = 1.0f;

    public delegate void OnMultiplierChanged(float newMultiplier);

    public delegate void OnMultiplierReset(float lastMultiplier);

    private float _value = 1.0f;

    public float Value {
        get => _value;
        private set {
            _value = value;
            fireMultiplierChanged();
        }
    }

    private Coroutine resetCoroutine;

    public event OnMultiplierChanged MultiplierChanged;
    public event OnMultiplierReset   MultiplierReset;

    public void increaseMultiplier()
    {
        Value++;

        if (resetCoroutine != null)
        {
            StopCoroutine(resetCoroutine);
        }
        // Only the latest increase's timer survives; with coolDown 1, increases at 0s and 0.8s
        // give a reset at 1.8s that reports 3.
        resetCoroutine = StartCoroutine(resetMultiplier());
    }

    private void fireMultiplierChanged()
    {
        if (MultiplierChanged != null)
        {
            MultiplierChanged(Value);
        }
    }

    private IEnumerator resetMultiplier()
    {
        yield return new WaitForSeconds(coolDown);
        if (MultiplierReset != null)
        {
            MultiplierReset(Value);
        }
        // The reset goes through the setter, so MultiplierChanged also fires with 1.
        Value = 1.0f;
    }
}
