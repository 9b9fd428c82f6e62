/*
 * Gives every alive survivor in the team a chance to be revived at full health, once per wave. At
 * wave start, StartReviver replaces the per-survivor health-change handlers and keeps them in
 * cachedActions so they can be removed again. At wave end, the handlers of survivors still alive
 * are removed. A revived survivor stays invincible until it next takes damage, and
 * resurectedInWave blocks any further revive that wave.
 */
using System.Collections.Generic;
using UnityEngine;

public class Reviver : MonoBehaviour
{
    [SerializeField]
    private float chance;

    /// <summary>
    /// Holds the exact delegate added for each survivor, because removing a handler needs that same
    /// delegate instance.
    /// </summary>
    private readonly Dictionary<CharacterBehaviour, System.Action<float, float>> cachedActions =
        new Dictionary<CharacterBehaviour, System.Action<float, float>>();
    [SerializeField]
    private GameObject effectPrefab;
    private RAGameManager gameManager;

    [SerializeField]
    private bool isActive;
    /// <summary>
    /// StartReviver overwrites this on every call, and wave starts through the event always set it
    /// to false.
    /// </summary>
    private bool allowMultiRez;

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    public float Chance
    {
        get => chance;
        set => chance = value;
    }

    public bool ResurectedInWave
    {
        get => resurectedInWave;
        set => resurectedInWave = value;
    }

    private bool resurectedInWave;

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += StartWave;
        gameManager.WaveWon += EndWave;
    }

    private void OnDestroy()
    {
        if (gameManager != null)
        {
            gameManager.WaveStarted -= StartWave;
            gameManager.WaveWon -= EndWave;
        }
    }

    private void StartWave(int obj)
    {
        StartReviver();
    }

    public void StartReviver(bool multiRezState = false)
    {
        allowMultiRez = multiRezState;
        // When inactive, the earlier handlers and the revived flag are left untouched.
        if (!isActive)
        {
            return;
        }

        // Old handlers are removed before Clear, so no survivor keeps a handler from an earlier
        // wave.
        foreach (var s in cachedActions.Keys)
        {
            unsubscribeChar(s);
        }

        cachedActions.Clear();
        foreach (var s in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            // Each iteration captures its own s, so a health change tries to revive only that
            // survivor.
            void OnHealthChange(float o, float n)
            {
                TryRessurect(s);
            }

            cachedActions.Add(s, OnHealthChange);
            s.Character.Stats.HealthChanged += OnHealthChange;
        }
                
        resurectedInWave = false;
    }

    public void EndWave(int obj)
    {
        if (!isActive)
        {
            return;
        }
        // Only survivors still alive are unsubscribed here; cachedActions is cleared on the next
        // StartReviver.
        foreach (var s in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            unsubscribeChar(s);
        }
    }

    private void unsubscribeChar(CharacterBehaviour s)
    {

        if (cachedActions.TryGetValue(s, out var action))
        {
            // A destroyed Unity object compares equal to null, so such a survivor is skipped
            // instead of accessed.
            if (s == null || s.Equals(null))
            {
                return;
            }
            s.Character.Stats.HealthChanged -= action;
        }
    }

    private void TryRessurect(CharacterBehaviour character)
    {
        // Only a survivor whose health is zero or less qualifies, and only if nobody was revived
        // this wave.
        if (character.Character.Stats.CurrentHealth > 0 || resurectedInWave || character == null ||
            character.Equals(null))
        {
            return;
        }

        // With a Chance of 0.3, a roll of 0.25 revives and a roll of 0.4 does not.
        if (Random.Range(0f, 1f) > Chance)
        {
            return;
        }
        character.Character.Stats.SetCurrentHealth(character.Character.Stats.MaxHealth);
        character.BuffAccounting.AddBuff(this, BuffType.Invincible, 1f);
        resurectedInWave = true;
        Instantiate(effectPrefab, character.transform.position, Quaternion.identity);
        // RemoveBuff drops the invincibility and unsubscribes itself on the next hit.
        character.ReceivedDamage += RemoveBuff;
        // With multi-rez the handler stays attached, but resurectedInWave still blocks a second
        // revive in the same wave.
        if (!allowMultiRez)
        {
            unsubscribeChar(character);
        }
    }

    void RemoveBuff(IDamagable damagable, Damage damage)
    {
        var character = damagable as CharacterBehaviour;
        character.BuffAccounting.RemoveBuff(this, BuffType.Invincible);
        character.ReceivedDamage -= RemoveBuff;
    }
}
