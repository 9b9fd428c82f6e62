/*
 * Runs the tutorial on the second map, active while TutorialManager is in TutorialState.SecondMap.
 * When a wave starts it lengthens the night, arms unarmed survivors, turns on the reviver, moves a
 * power into the first slot, watches survivors for damage and schedules forced damage after 60
 * seconds. Hints pause the game and chain through teacherBubble click callbacks, each ending in
 * CloseHintAndResumeGame. Completing all objectives leads through the night and bus hints to
 * FlagTutorialAsFinished.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SecondDayTutorial : AbstractDayTutorial
{
    [SerializeField] private Inventory weaponInventory;
    [SerializeField] private WeaponTypeSpecification fallbackWeaponType;

    private CharacterBehaviour[] survivors;
    private bool hasShownHealingHint;
    private SpecialPowerSlotsPanel specialPowerPanel;
    private Reviver reviver;

    private bool showedForcedMoveHint;
    private bool showedBurgerHint;
    private bool showedPowerHint;

    /// <summary>
    /// Kept so OnDestroy can kill the pending forced-damage call.
    /// </summary>
    private Tween forceDamageTween;

    protected override bool IsCorrectMission =>
        GameObjectSingleton<TutorialManager>.Instance.currentState == TutorialState.SecondMap;

    private void Awake()
    {
        specialPowerPanel = FindObjectOfType<SpecialPowerSlotsPanel>();
    }

    /// <summary>
    /// Detaches the damage handler from each survivor object that still exists, because
    /// WaveStartImpl attached it to every survivor.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (survivors != null)
        {
            foreach (var survivor in survivors)
            {
                if (survivor  != null)
                {
                    survivor.ReceivedDamage -= SurvivorReceivedDamage;
                }
            }
        }

        forceDamageTween?.Kill();
    }

    protected override void WaveStartImpl()
    {
        // 60 * 60 is 3600 seconds passed to ChangeNightTimer.
        gameManager.ChangeNightTimer(60 * 60);
        // Reset on every wave start, so the first damage in this wave shows the healing hint
        // again.
        hasShownHealingHint = false;

        survivors = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;

        foreach (var survivor in survivors)
        {
            // Removes from each survivor the damage multiplier buff owned by TutorialManager.
            survivor.BuffAccounting.RemoveBuff(GameObjectSingleton<TutorialManager>.Instance, (int) BuffType.DamageMultiplier);
            survivor.ReceivedDamage += SurvivorReceivedDamage;

            // A survivor without a weapon gets a new fallback weapon that is repaired, added to
            // the inventory and assigned, so every survivor is armed.
            if (survivor.Character.Stats.WeaponItemSlot == null)
            {
                var weapon = new InventoryWeapon(fallbackWeaponType, 2,  0);
                weapon.Repair(true);
                weaponInventory.AddToInventory(weapon, true);
                weapon.Assign(survivor);
            }
        }

        reviver = FindObjectOfType<Reviver>();
        reviver.Chance = 2f;
        reviver.IsActive = true;
        reviver.StartReviver(true);


        // If the first power slot is empty, the first slot holding content is emptied and its
        // power moved into slot 0; if no slot holds anything, nothing changes.
        var slotManager = GameObjectSingleton<SpecialPowerSlotManager>.Instance;
        var slot = slotManager.Slots[0];
        if (slot.EquippedContent == null)
        {
            var equipped = slotManager.Slots.FirstOrDefault(t => t.EquippedContent != null);
            if (equipped != null)
            {
                var other = equipped.EquippedContent;
                equipped.Unequip();
                slot.Equip(other);
            }
        }

        // Refreshes the panel after the possible move so it shows the new slot layout.
        specialPowerPanel.UpdatePowers();

        // With ignoreTimeScale false the 60 second delay runs on scaled time, so time spent paused
        // in hints does not count toward it.
        forceDamageTween = DOVirtual.DelayedCall(60, ForceDamageToSurvivors, false);
    }

    protected override void AllObjectivesCompleteImpl()
    {
        // Cuts the remaining night to 5 seconds and advances the tutorial state, and the night
        // hint appears 1.5 seconds later in real time.
        gameManager.ChangeNightTimer(5);
        GameObjectSingleton<TutorialManager>.Instance.currentState = TutorialState.BusBreakdown;
        DOVirtual.DelayedCall(1.5f, NightHint, true);
    }

    protected override void CharactersUnloadedImpl()
    {
        // Zombie spawning is moved to the tutorial markers before the barricade hint shows one
        // second later.
        OverrideZombieSpawns();
        DOVirtual.DelayedCall(1, BarricadeHint, true);
    }

    /// <summary>
    /// Deals 50 unblockable damage to each of the first two survivors in the array. This fires
    /// SurvivorReceivedDamage, which shows the healing hint if it has not been shown this wave.
    /// </summary>
    private void ForceDamageToSurvivors()
    {
        // Unblockable
        for (int i = 0; i < 2; i++)
        {
            survivors[i].DealDamage(new Damage { damage = 50, damageType = DamageType.Unblockable });
        }
    }

    private void OverrideZombieSpawns()
    {
        // Every spawner gets all marker transforms as spawn points and is restarted with the
        // current wave number.
        var markers = FindObjectsOfType<TutorialZombieSpawnMarker>().Select(t => t.transform).ToArray();
        var spawners = FindObjectsOfType<ProgressBasedZombieSpawner>();
        foreach (var spawner in spawners)
        {
            spawner.SpawnPoints = markers;
            spawner.StartSpawning(gameManager.WaveInfo.WaveNumber);
        }
    }

    private void BarricadeHint()
    {
        Pause();
        var car = FindObjectOfType<CarBarricade>();

        zoom.ZoomToAndLock(car.transform);
        teacherBubble.Show();
        teacherBubble.TeacherRight();
        teacherBubble.MoveToCenter();
        // string.Format puts the inline glyph for the force-shoot button into the localized text.
        var buttonText = string.Format(Loca.Get("tutorials/walkthrough_game2_barricade"), GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Force_shoot));
        teacherBubble.GenericClickableHint(buttonText, () => CloseHintAndResumeGame());
        
    }

    public void ForcedMoveHint()
    {
        if (showedForcedMoveHint)
        {
            return;
        }

        Pause();
        teacherBubble.Show();
        teacherBubble.TeacherGoToMiddle();
        teacherBubble.MoveToCenter();
        var buttonText = string.Format(Loca.Get("tutorials/walkthrough_game2_controlled_walk"), GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Regroup_And_Loot)); 
        teacherBubble.GenericClickableHint(buttonText, () => CloseHintAndResumeGame());
        showedForcedMoveHint = true;
    }

    public void BurgerHint()
    {
        if (showedBurgerHint)
        {
            return;
        }

        var burger = FindObjectOfType<BurgerBuilding>();

        zoom.ZoomToAndLock(burger.transform);

        // Turns on the RemoveFog object under the burger's composite prefab; the search includes
        // inactive children.
        burger.GetComponentInParent<MapGeneration.CompositePrefab>().GetComponentInChildren<RemoveFog>(true).gameObject.SetActive(true);

        Pause();
        teacherBubble.Show();
        teacherBubble.TeacherGoLeft();
        teacherBubble.MoveToCenter();
        // Clicking leads to MapPiecesHint, which shows new text in the same bubble and only closes
        // and resumes on the next click.
        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game2_burger"), () => MapPiecesHint());
        showedBurgerHint = true;
    }

    public void MapPiecesHint()
    {
        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game2_burger_location"), () => CloseHintAndResumeGame());
    }

    public void PowerHint()
    {
        if (showedPowerHint)
        {
            return;
        }
        // Zooms to the first living survivor and points the bubble at the first power portrait
        // whose slot holds content.
        var character = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam[0];

        var rt = FindObjectOfType<SpecialPowerSlotsPanel>().SpawnedItems.Select(t => t as SpecialPowerPortrait)
            .FirstOrDefault(t => t.Slot.EquippedContent != null).GetComponent<RectTransform>();
        
        zoom.ZoomToAndLock(character.transform);
        Pause();
        teacherBubble.Show();
        teacherBubble.TeacherRight();
        teacherBubble.MoveTo(rt.position);
        var buttonText = string.Format(Loca.Get("tutorials/walkthrough_game2_powers"), GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_Use_Selected_Power));
        teacherBubble.GenericClickableHint(buttonText, CloseHintAndResumeGame);
        showedPowerHint = true;
    }

    private void SurvivorReceivedDamage(IDamagable damagable, Damage damage)
    {
        // Set on every damage event, before the flag check, so it still happens after the hint has
        // been shown.
        reviver.ResurectedInWave = false;
        if (hasShownHealingHint)
        {
            return;
        }
        // The damaged object is cast to MonoBehaviour to get the transform the camera zooms to.
        HealingHint(((MonoBehaviour) damagable).transform);
        hasShownHealingHint = true;
    }

    private void HealingHint(Transform target)
    {
        Pause();
        zoom.ZoomToAndLock(target);
        teacherBubble.Show();
        teacherBubble.TeacherRight();
        teacherBubble.MoveToCenter();
        var buttonText = string.Format(Loca.Get("tutorials/walkthrough_game2_healing"), GameObjectSingleton<GlyphManager>.Instance.GetInline(ButtonFunction.Button_BasicAbility2));
        teacherBubble.GenericClickableHint(buttonText, () => CloseHintAndResumeGame());
    }

    /// <summary>
    /// Starts a two-step chain: this hint points at the day-time marker, its click opens
    /// BackToBusHint, and that click resumes the game and flags the tutorial as finished.
    /// </summary>
    public void NightHint()
    {
        Pause();

        var rt = FindObjectOfType<TutorialDayTimeMarker>().GetComponent<RectTransform>();
        teacherBubble.Show();
        teacherBubble.TeacherRight();
        teacherBubble.MoveTo(rt.position);
        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game2_night"), () => BackToBusHint());
    }

    public void BackToBusHint()
    {
        zoom.ZoomToAndLock(truck.transform);
        teacherBubble.MoveToCenter();
        teacherBubble.GenericClickableHint(Loca.Get("tutorials/walkthrough_game2_bus"), () =>
        {
            CloseHintAndResumeGame();
            FlagTutorialAsFinished();
        });
    }
}
