/*
 * Moves the temporary balance into the permanent one and animates the move. Pooled proxy sprites
 * jump from a balance origin to the parts, food and tools overviews, then to the power, base item
 * and weapon panels, with sounds. Items added to the inventories in the Game GUI state are queued
 * by type. Part, food and tool counts come from the temporary balance or from callers.
 * StartTransfer chains the stages through completion callbacks, and QueueTransfer defers it until
 * food distribution is reported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PS.OptimizationTools;
using Sirenix.OdinInspector;
using UnityEngine;

public class GameBalanceTempToPermTransition : GameObjectSingleton<GameBalanceTempToPermTransition>
{
    /// <summary>
    /// Raised one second after the weapon stage ends, and only if it has subscribers at that
    /// moment.
    /// </summary>
    public event Action TransitionFinished;
    private GameBalance gameBalance;
    [SerializeField]
    private VariableSound partsSoundLoop;
    [SerializeField]
    private VariableSound partsSoundEnd;
    [SerializeField]
    private VariableSound foodTransferSound;
    [SerializeField]
    private VariableSound itemSound;
    [SerializeField]
    private float partsInterval = 0.1f;
    [SerializeField]
    private float itemInterval = 0.8f;
    [SerializeField]
    private Transform balanceOrigin;
    [SerializeField]
    private Transform proxyPartPrefab;
    [SerializeField]
    private Transform proxyFoodPrefab;
    [SerializeField]
    private Transform proxyWeaponPrefab;
    [SerializeField]
    private Transform proxyItemPrefab;
    [SerializeField]
    private Transform proxyPowerPrefab;
    [SerializeField]
    private Transform proxyToolPrefab;
    [SerializeField]
    private float transitionDuration;
    [SerializeField]
    private Inventory[] inventories;
    /// <summary>
    /// Number of part proxies to fly on the next StartTransfer; it is reset to zero once they are
    /// spawned.
    /// </summary>
    private int queuedParts;
    public int QueuedParts
    {
        get => queuedParts;
        set => queuedParts = value;
    }
    private int queuedFood;
    public int QueuedFood
    {
        get => queuedFood;
        set => queuedFood = value;
    }
    private int queuedTools;
    public int QueuedTools
    {
        get => queuedTools;
        set => queuedTools = value;
    }

    /// <summary>
    /// Items waiting to be animated, one list per type. Each list is cleared when its proxies are
    /// spawned.
    /// </summary>
    private readonly List<IEquipable> queuedWeapons = new List<IEquipable>();
    private readonly List<IEquipable> queuedPowers = new List<IEquipable>();
    private readonly List<IEquipable> queuedItems = new List<IEquipable>();
    private GameObjectPool objectPool;
    private GUIStateManager guiStateManager;
    private Camera cam;
    private GameBalanceOverview balanceOverview;
    private FoodBalanceOverview foodBalanceOverview;
    private ToolBalanceOverview toolBalanceOverview;
    private FoodResourceEffect foodResourceEffect;

    protected override bool dontDestroyOnLoad => false;

    private void Awake()
    {
        // The overviews may not be registered yet, so they are looked up again every frame.
        StartCoroutine(resolveBalanceOverview());
    }

    IEnumerator resolveBalanceOverview()
    {
        // Only the parts overview ends the loop. The other three keep whatever the last lookup
        // returned.
        while (balanceOverview == null)
        {
            balanceOverview = SingletonLookup.Instance.InstanceOfType<GameBalanceOverview>();
            foodBalanceOverview = SingletonLookup.Instance.InstanceOfType<FoodBalanceOverview>();
            toolBalanceOverview = SingletonLookup.Instance.InstanceOfType<ToolBalanceOverview>();
            foodResourceEffect = SingletonLookup.Instance.InstanceOfType<FoodResourceEffect>();
            yield return null;
        }
    }

    private void Start()
    {
        cam = Camera.main;
        guiStateManager = GUIStateManager.Instance;
        gameBalance = GameBalance.Instance;
        objectPool = DDPoolFactory.Instance.Pool;
        // Each inventory subscription made here is removed in OnDestroy.
        foreach (var inventory in inventories)
        {
            inventory.ItemAdded += ItemAddedToInventory;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (foodResourceEffect != null)
            foodResourceEffect.OnFoodDistributed -= OnFoodDistributed;

        // Any unclaimed temporary balance is discarded when this object is destroyed.
        gameBalance.TemporaryBalance = new GameBalance.GameEconomyAmount();
        foreach (var inventory in inventories)
        {
            if (inventory != null)
                inventory.ItemAdded -= ItemAddedToInventory;
        }
    }

    private void ItemAddedToInventory(IEquipable item, bool systemAdd)
    {
        // Items added outside the Game state are not queued for animation.
        if (guiStateManager.CurrentState != GUIState.Game)
        {
            return;
        }
        CacheItem(item, systemAdd);
    }

    public void ForceCacheItem(IEquipable item)
    {
        CacheItem(item, false);
    }

    public void ForceFoodBalance(int forcedFoodAmount)
    {
        queuedFood += forcedFoodAmount;
    }

    private void CacheItem(IEquipable item, bool systemAdd)
    {
        // Turns off temporary parts display on all overviews through a static flag, even when the
        // item is then ignored as a system add.
        AbstractBalanceOverview.ShowTempParts = false;
        if (systemAdd)
        {
            return;
        }

        // The first matching type wins, and an item matching none of the three types is dropped.
        if (item is InventoryWeapon)
        {
            queuedWeapons.Add(item);
            return;
        }

        if (item is SpecialPowerDefinition)
        {
            queuedPowers.Add(item);
            return;
        }
        if (item is BaseItemDefinition)
        {
            queuedItems.Add(item);
            return;
        }
    }

    public void QueueTransfer()
    {
        // The handler removes itself at the end of StartTransfer.
        foodResourceEffect.OnFoodDistributed += OnFoodDistributed;
    }

    private void OnFoodDistributed(bool survivorDied)
    {
        StartTransfer();
    }

    [Sirenix.OdinInspector.Button]
    private void DebugTransfer()
    {
        // Seeds 100 temporary parts and 15 queued food, then runs the transfer one second later.
        gameBalance.TemporaryBalance = new GameBalance.GameEconomyAmount() { Parts = 100 };
        ForceFoodBalance(15);
        DOVirtual.DelayedCall(1, () =>
        {
            StartTransfer();
        });
    }

    public void StartTransfer()
    {
        // Moves any non-zero temporary amounts into the queues before the proxies are spawned.
        if (gameBalance.TemporaryBalance.Parts != 0 || gameBalance.TemporaryBalance.Food != 0 || gameBalance.TemporaryBalance.Tools != 0)
        {
            ClaimTemporaryBalance();
        }

        // The stages are declared in reverse so each one can name the next as its callback. They
        // run as parts, food, tools, powers, base items, weapons, then finish.
        Action finish = () =>
        {
            if (TransitionFinished != null)
            {
                DOVirtual.DelayedCall(1, () => { TransitionFinished(); });
            }
        };

        Action spawnWeapons = () =>
        {
            var weaponInstances = spawnItemReprs(queuedWeapons);
            var weaponsDestination = SingletonLookup.Instance.InstanceOfType<CharacterPanel>().transform;
            // Item stage durations are not capped. For example, 3 weapons with itemInterval 0.8
            // spread over 2.4 seconds.
            var duration = weaponInstances.Length * itemInterval;
            animateBalanceReprs(weaponInstances, weaponInstances.Length * itemInterval, balanceOrigin.position, weaponsDestination, true, finish);
            StartCoroutine(PlayTickingSound(balanceOrigin.position, itemInterval, duration, itemSound));
        };

        Action spawnBaseItems = () =>
        {
            var baseItemInstances = spawnItemReprs(queuedItems);
            var baseItemsDestination = SingletonLookup.Instance.InstanceOfType<BaseSlotsPanel>().transform;
            var duration = baseItemInstances.Length * itemInterval;
            animateBalanceReprs(baseItemInstances, baseItemInstances.Length * itemInterval, balanceOrigin.position, baseItemsDestination, true, spawnWeapons);
            StartCoroutine(PlayTickingSound(balanceOrigin.position, itemInterval, duration, itemSound));
        };

        Action spawnPowers = () =>
        {
            var powerInstances = spawnItemReprs(queuedPowers);
            var powersDestination = SingletonLookup.Instance.InstanceOfType<SpecialPowerSlotsPanel>().transform;
            var duration = powerInstances.Length * itemInterval;
            animateBalanceReprs(powerInstances, duration, balanceOrigin.position, powersDestination, true, spawnBaseItems);
            StartCoroutine(PlayTickingSound(balanceOrigin.position, itemInterval, duration, itemSound));
        };

        Action spawnTools = () =>
        {
            var toolsDestination = toolBalanceOverview.transform;
            var toolsInstances = spawnBalanceReprs(queuedTools, proxyToolPrefab);
            // Spread at 0.1 seconds per proxy but capped. For example, 50 tools would take 5
            // seconds unless transitionDuration is shorter.
            var duration = Mathf.Min(toolsInstances.Length * 0.1f, transitionDuration);
            animateBalanceReprs(toolsInstances, duration, balanceOrigin.position, toolsDestination, true, spawnPowers);
            StartCoroutine(PlayTickingSound(balanceOrigin.position, partsInterval, duration, itemSound));
            // Reset after spawning so a later transfer does not fly the same tools again.
            queuedTools = 0;
        };
        Action spawnFood = () =>
        {
            var foodDestination = foodBalanceOverview.transform;
            var foodInstances = spawnBalanceReprs(queuedFood, proxyFoodPrefab);
            var duration = Mathf.Min(foodInstances.Length * 0.1f, transitionDuration);
            animateBalanceReprs(foodInstances, duration, balanceOrigin.position, foodDestination, true, spawnTools);
            StartCoroutine(PlayTickingSound(balanceOrigin.position, partsInterval, duration, foodTransferSound));
            queuedFood = 0;
        };

        var partsDestination = balanceOverview.transform;
        var partsInstances = spawnBalanceReprs(queuedParts, proxyPartPrefab);
        // The parts stage starts immediately. For example, 100 parts spread over 10 seconds,
        // capped at transitionDuration.
        animateBalanceReprs(partsInstances, Mathf.Min(partsInstances.Length * 0.1f, transitionDuration), balanceOrigin.position, partsDestination, true, spawnFood);
        // The uncapped duration is passed here, and PlayPartsSound applies the same cap.
        PlayPartsSound(partsInstances.Length * 0.1f);
        queuedParts = 0;
        // Removes the handler added by QueueTransfer; removing a handler that is not subscribed
        // has no effect.
        foodResourceEffect.OnFoodDistributed -= OnFoodDistributed;
    }

    public void PlayPartsSound(float duration)
    {
        StartCoroutine(PlayLoopingSound(Mathf.Min(duration, transitionDuration), partsSoundLoop, partsSoundEnd));
    }

    IEnumerator PlayLoopingSound(float duration, VariableSound loop, VariableSound end)
    {
        // Shortens the loop by the end clip's length so the end clip closes the duration. For
        // example, 3 seconds with a 1 second end clip loops for 2 seconds. If the end clip is
        // longer than the duration, no loop plays.
        duration = Mathf.Clamp(duration, 0, duration - end.SourceClips[0].length);
        var soundSpawner = SoundSpawner.Instance;
        float timeElapsed = 0;
        while (timeElapsed < duration)
        {
            // Each pass waits a full loop clip, so the loop can overrun the duration by up to one
            // clip.
            var clipLength = soundSpawner.PlaySound(loop).clip.length;
            timeElapsed += clipLength;
            yield return new WaitForSeconds(clipLength);
        }
        soundSpawner.PlaySound(end);
    }

    IEnumerator PlayTickingSound(Vector3 origin, float soundInterval, float duration, VariableSound sound)
    {
        var soundSpawner = SoundSpawner.Instance;
        var delay = new WaitForSeconds(soundInterval);
        // Rounded to whole ticks. For example, 2.4 seconds at 0.8 gives 3 ticks, and a zero
        // duration plays none.
        int ticks = Mathf.RoundToInt(duration / soundInterval);

        while (ticks > 0)
        {
            soundSpawner.PlaySound(sound, origin);
            ticks--;
            yield return delay;
        }
    }

    public void ClaimTemporaryBalance()
    {
        // The queues get the amounts truncated to int, while the full temporary amounts go into
        // the balance.
        queuedParts += (int)gameBalance.TemporaryBalance.Parts;
        queuedFood += (int)gameBalance.TemporaryBalance.Food;
        queuedTools += (int)gameBalance.TemporaryBalance.Tools;
        gameBalance.AddAmount(gameBalance.TemporaryBalance);
        gameBalance.TemporaryBalance = new GameBalance.GameEconomyAmount();
        // Clears the loot sacks of living team survivors once their loot is claimed; survivors
        // without a LootSack are skipped.
        var lootSacks = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam
                .Select(s => s.GetComponent<LootSack>())
                .Where(l => l != null)
                .ToArray();
        foreach (var lootSack in lootSacks)
        {
            lootSack.ResetLootSack();
        }
    }

    private Transform[] spawnBalanceReprs(int parts, Transform prefab)
    {
        var result = new List<Transform>();
        for (int i = 0; i < parts; i++)
        {
            // One pooled proxy per unit, so a count of 100 requests 100 instances, and zero or
            // less gives an empty array.
            result.Add(objectPool.RequestInstance(prefab));
        }
        return result.ToArray();
    }

    private Transform[] spawnItemReprs(List<IEquipable> items)
    {
        var result = new List<Transform>();
        for (int i = 0; i < items.Count; i++)
        {
            var inst = objectPool.RequestInstance(GetPrefabFor(items[i]));
            SetImageForInstance(inst, items[i]);
            result.Add(inst);
        }
        // Empties the queue that was passed in, so each item is animated once.
        items.Clear();
        return result.ToArray();
    }

    private Transform GetPrefabFor(IEquipable item)
    {
        if (item is InventoryWeapon)
        {
            return proxyWeaponPrefab;
        }
        if (item is SpecialPowerDefinition)
        {
            return proxyPowerPrefab;
        }
        if (item is BaseItemDefinition)
        {
            return proxyItemPrefab;
        }
        // Returns null for other types; CacheItem only queues these three.
        return null;
    }

    private void SetImageForInstance(Transform instance, IEquipable item)
    {
        if (item is InventoryWeapon iw)
        {
            var mainSprite = instance.GetComponent<SpriteRenderer>();
            mainSprite.sprite = item.Icon;
            // The rarity background is the first SpriteRenderer found other than the one on the
            // root.
            var rarityBG = instance.GetComponentsInChildren<SpriteRenderer>().FirstOrDefault(t => t != mainSprite);
            if (rarityBG != null)
            {
                rarityBG.color = iw.BuildInformation.WeaponType.Rarity.Color;
            }
        }
    }

    public void TransferOneFoodToSurvivor(Transform character, Action callback = null)
    {
        Action combined = () =>
        {
            character.GetComponentInChildren<EmoteController>().TryToDisplayEmote(Emote.Apple);
            callback?.Invoke();
        };
        var foodDestination = foodBalanceOverview.transform;
        var foodInstance = spawnBalanceReprs(1, proxyFoodPrefab);
        // The overview's position is treated as a screen point and converted to world space,
        // because the overview lives on the canvas.
        var originPosition = cam.ScreenToWorldPoint(foodBalanceOverview.transform.position);
        // A false canvasDestination means the character's position is already used as a world
        // point.
        animateBalanceReprs(foodInstance, 0.25f, originPosition, character, false, combined);
        StartCoroutine(PlayTickingSound(originPosition, 0.25f, 0.25f, foodTransferSound));
    }

    public void TransferOnePartToSurvivor(Transform character, Action callback = null)
    {
        Action combined = () =>
        {
            callback?.Invoke();
        };
        var partsDestination = balanceOverview.transform;
        var partInstance = spawnBalanceReprs(1, proxyPartPrefab);
        var originPosition = cam.ScreenToWorldPoint(balanceOverview.transform.position);
        animateBalanceReprs(partInstance, 0.25f, originPosition, character, false, combined);
    }

    private void animateBalanceReprs(Transform[] instances, float duration, Vector3 origin, Transform destination, bool canvasDestination, Action callback)
    {
        // An empty stage calls its callback at once so the chain still continues.
        if (instances.Length == 0)
        {
            callback?.Invoke();
            return;
        }
        int i = 0;
        // Spreads the start times evenly. For example, 10 proxies over 1 second start 0.1 seconds
        // apart.
        float delayStep = duration / instances.Length;
        float maxDelay = 0;

        foreach (var instance in instances)
        {
            var instTmp = instance;
            instance.position = origin;
            var destPos = destination.position;
            var finalDest = canvasDestination ? cam.ScreenToWorldPoint(destPos) : destPos;
            var localDuration = UnityEngine.Random.Range(0.3f, 0.75f);
            // Ends up as the last proxy's start plus its random flight time. An earlier proxy with
            // a longer flight can still be in the air when the callback fires.
            maxDelay = (i * delayStep) + localDuration;
            // Each proxy lands within 0.25 units of the target after one jump of random height
            // between 1 and 3, then goes back to the pool.
            instance.DOJump(finalDest + (Vector3)UnityEngine.Random.insideUnitCircle * 0.25f, UnityEngine.Random.Range(1f, 3f), 1, localDuration).SetDelay(i * delayStep).OnComplete(() =>
            {
                // Unity's null check also catches a proxy destroyed before its jump ended.
                if (instTmp == null) return;
                objectPool.ReturnInstance(instTmp);
            });
            i++;
        }

        DOVirtual.DelayedCall(maxDelay, () =>
        {
            // Skips the callback if this component was destroyed during the wait.
            if (this == null) return;
            callback?.Invoke();
        });
    }
}
