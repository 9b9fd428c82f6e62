/*
 * Tracks per-wave refill charges for one special power slot. Each time the slot's usable finishes,
 * it spends one charge to add a share of that usable's token cost back to the slot's energy. For
 * ticking auto usables the share is taken of the slot's max capacity instead. Charges reset to
 * RefreshesPerDay on every WaveStarted, and the class follows whichever usable the slot holds by
 * re-subscribing on UsableChanged. The static helpers find the refiller for an energy type and
 * grant extra single refreshes to random unlocked slots, preferring drained ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnergyRefiller : MonoBehaviour
{
    [SerializeField] private int RefreshesPerDay;
    [SerializeField] private float refillAmountInPercent;
    private int currentRefreshesRemaining;
    
    private RAGameManager gameManager;

    private PowerSlot slot;

    /// <summary>
    /// False between a usable's WasUsed and its OnFinishedUsing, true otherwise.
    /// </summary>
    private bool usableIsFinished = true;

    public float RefillAmountInPercent
    {
        get { return refillAmountInPercent; }
        set { refillAmountInPercent = value; }
    }

    public int CurrentRefreshesRemaining => currentRefreshesRemaining;

    public bool UsableIsFinished => usableIsFinished;

    public PowerSlot Slot => slot;

    public event Action<int> OnUpdatedRefreshCount;

    public void IncreaseDailyRefreshes(int amount)
    {
        RefreshesPerDay += amount;
    }

    public void ScheduleSingleRefresh()
    {
        // With no daily refreshes there is no cap; otherwise the cap is RefreshesPerDay, plus one
        // while the usable is mid-use, because its finish will spend a charge. Example: 2 per day,
        // 2 left, usable active: goes to 3, then back to 2 on finish.
        if(RefreshesPerDay <= 0)
        {
            currentRefreshesRemaining++;
        }
        else
        {
            currentRefreshesRemaining = Mathf.Clamp(currentRefreshesRemaining + 1, 0, usableIsFinished? RefreshesPerDay: RefreshesPerDay+1);            
        }
        // If the count just rose to one while the usable is idle, the refill is applied at once
        // instead of waiting for the next finished use.
        if (currentRefreshesRemaining == 1 && usableIsFinished && slot != null &&  slot.MyUsable != null)
        {
            UsableFinishedUsing(slot.MyUsable);
        }
    }

    private void Awake()
    {
        // Requires a SpecialPowerSlotProxy on the same object; the slot is fixed from here on.
        var proxy = GetComponent<SpecialPowerSlotProxy>();
        slot = proxy.Slot;
        // Passing null as the old usable just subscribes to whatever usable the slot holds now.
        setup(null, slot.MyUsable);
        slot.UsableChanged+= setup;
        gameManager = RAGameManager.FindInstance();
        gameManager.WaveStarted += StartWave;        
    }

    private void setup(Usable oldUsable, Usable newUsable)
    {
        if(oldUsable != null)
        {
            oldUsable.WasUsed -= UsableUsed;
            oldUsable.OnFinishedUsing -= UsableFinishedUsing;
        }
        if(newUsable != null)
        {
            newUsable.WasUsed += UsableUsed;
            newUsable.OnFinishedUsing += UsableFinishedUsing;
        }
    }

    private void OnDestroy()
    {
        if (gameManager != null)
            gameManager.WaveStarted -= StartWave;

        if (slot == null)
            return;

        slot.UsableChanged -= setup;
        if (slot.MyUsable != null)
        {
            slot.MyUsable.WasUsed -= UsableUsed;
            slot.MyUsable.OnFinishedUsing -= UsableFinishedUsing;
        }
        
    }

    private void StartWave(int waveNum)
    {
        usableIsFinished = true;
        currentRefreshesRemaining = RefreshesPerDay;
        OnUpdatedRefreshCount?.Invoke(currentRefreshesRemaining);
    }

    private void UsableUsed(Usable usable)
    {
        usableIsFinished = false;
    }

    /// <summary>
    /// A finish with no charges left refills nothing but still marks the usable idle.
    /// </summary>
    private void UsableFinishedUsing(Usable usable)
    {
        if (currentRefreshesRemaining > 0)
        {
            Refill(usable);
            currentRefreshesRemaining--;
            OnUpdatedRefreshCount?.Invoke(currentRefreshesRemaining);
        }

        usableIsFinished = true;
    }

    private void Refill(Usable usable)
    {
        // RefillAmountInPercent acts as a fraction: a cost of 40 at 0.5 adds 20 tokens, and the
        // int cast truncates, so 10 at 0.33 adds 3.
        if (RefillAmountInPercent <= 0)
            return;
        var amount = usable.RequiredAmountOfTokens;
        if (usable is TickingAutoUsable tickingAutoUsable)
        {
            amount = tickingAutoUsable.MaxCapacityOfAssignedPowerSlot;
        }

        slot.EnergyTypeToUse.AddTokens((int)(amount * RefillAmountInPercent));
    }


    public static EnergyRefiller FindEnergyFillerForEnergy(EnergyType energy)
    {
        // Returns the refiller on the first proxy whose energy matches, or null when there is
        // none.
        var specialProxy = FindObjectsOfType<SpecialPowerSlotProxy>().FirstOrDefault(t => t.EnergyTypeToUse == energy);

        if (specialProxy != null)
        {
            return specialProxy.GetComponent<EnergyRefiller>();
        }

        return null;
    }

    public static void FindAndRefreshSlots(int amountOfSlots, List<Usable> blacklist = null)
    {
        var possibleSlots = GameObjectSingleton<SpecialPowerSlotManager>.Instance.Slots
            .Where(t => t.IsUnlocked && t.MyUsable != null && (blacklist == null || !blacklist.Contains(t.MyUsable)))
            .ToArray();

        if (possibleSlots.Length == 0)
        {
            return;
        }
        
        // Slots with no charges left and non-full energy come first in random order, then the rest
        // shuffled; asking for 2 of 3 slots with one drained refreshes the drained one plus one
        // random other.
        var sortedSlots = possibleSlots.Where(t => FindEnergyFillerForEnergy(t.EnergyTypeToUse).CurrentRefreshesRemaining == 0 &&  t.EnergyTypeToUse.AvailableTokens != t.EnergyTypeToUse.MaxAmount).ToList();
        sortedSlots.Shuffle();
        var others = possibleSlots.Where(t => !sortedSlots.Contains(t)).ToList();
        others.Shuffle();
        sortedSlots.AddRange(others);

        var slotAmount = Mathf.Min(amountOfSlots, sortedSlots.Count);
        
        for (int i = 0; i < slotAmount; i++)
        {
            var energyrefiller = FindEnergyFillerForEnergy(sortedSlots[i].EnergyTypeToUse);
            if (energyrefiller != null)
            {
                energyrefiller.ScheduleSingleRefresh();
            }
        }
    }
}
