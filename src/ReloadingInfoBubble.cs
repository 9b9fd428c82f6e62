/*
 * Bubble above a character that fills a bar while the current weapon reloads. It follows the
 * character's weapon changes by moving its reload listener to the new weapon, and drops all
 * listeners once the character is completely damaged. Each reload that is long enough restarts the
 * fill and two timers. The bubble collapses closeDelay after both the reload has finished and
 * minimumDisplayTime has passed, whichever comes later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ReloadingInfoBubble : AbstractInfoBubble
{
    [SerializeField] private Image fillImage;
    [SerializeField] private float minimumReloadTime;
    [SerializeField] private float minimumDisplayTime;
    [SerializeField] private float closeDelay;

    private CharacterBehaviour character;
    
    private WeaponInstance currentWeapon;
    private bool hasDisplayedForMinDuration;
    private bool reloading;

    private Tween finishingTween;
    private Tween reloadingTween;
    private Tween minTimeTween;

    protected override void Awake()
    {
        base.Awake();

        character = GetComponentInParent<CharacterBehaviour>();
    }

    protected override void Start()
    {
        base.Start();
        
        
        character.Character.Stats.WeaponChanged += OnWeaponChanged;

        character.ReceivedDamage += OnCharacterRecievedDamage;
        
        // Simulate weapon change on start
        OnWeaponChanged(character.Character.Stats.WeaponItemSlot);
    }

    private void OnDestroy()
    {
        finishingTween?.Kill();
        RemoveCharacter();

        RemoveOldWeaponListener();
    }

    private void RemoveCharacter()
    {
        if (character != null)
        {
            character.Character.Stats.WeaponChanged -= OnWeaponChanged;
            character.ReceivedDamage -= OnCharacterRecievedDamage;
        }
    }

    private void OnCharacterRecievedDamage(IDamagable damagable, Damage damage)
    {
        if (!character.IsCompletelyDamaged)
            return;

        RemoveOldWeaponListener();
        RemoveCharacter();
    }

    private void RemoveOldWeaponListener()
    {
        if (currentWeapon != null)
            currentWeapon.IsReloading -= OnStartReloading;
    }

    private void OnStartReloading()
    {
        float reloadTime = currentWeapon.ReloadDuration;

        // Reloads shorter than minimumReloadTime are ignored: the bubble is not expanded for them,
        // and a pending close still runs.
        if (reloadTime < minimumReloadTime)
            return;
        
        // Killing finishingTween cancels a close that the previous reload had scheduled.
        finishingTween?.Kill();
        reloadingTween?.Kill();
        minTimeTween?.Kill();
        
        // Reset so that a reload started during a pending close waits the full minimum display
        // time again.
        hasDisplayedForMinDuration = false;
        
        reloading = true;
        
        TryToExpand();
        
        // Any fill tween still running is killed before restarting from zero, so the fill takes
        // exactly reloadTime.
        fillImage.DOKill();
        fillImage.fillAmount = 0;
        fillImage.DOFillAmount(1, reloadTime).SetEase(Ease.Linear);

        minTimeTween = DOVirtual.DelayedCall(minimumDisplayTime, MinDisplayTimeReached);
        
        reloadingTween = DOVirtual.DelayedCall(reloadTime, FinishedReloading);
    }

    private void MinDisplayTimeReached()
    {
        hasDisplayedForMinDuration = true;
        
        // While still reloading, FinishedReloading schedules the close. For example, with
        // minimumDisplayTime 1 s, a 2 s reload closes at 2 s plus closeDelay, and a 0.5 s reload
        // closes at 1 s plus closeDelay.
        if (reloading)
            return;
        
        reloadingTween?.Kill();
        minTimeTween?.Kill();

        finishingTween = DOVirtual.DelayedCall(closeDelay, () =>
        {
            SetPanelExpanded(false);
        });
    }

    private void FinishedReloading()
    {
        reloading = false;
        
        // If the minimum time has not been reached yet, MinDisplayTimeReached schedules the close
        // instead.
        if (!hasDisplayedForMinDuration)
            return;
        
        reloadingTween?.Kill();
        minTimeTween?.Kill();

        finishingTween = DOVirtual.DelayedCall(closeDelay, () =>
        {
            SetPanelExpanded(false);
        });
    }

    private void OnWeaponChanged(WeaponInstance newWeapon)
    {
        RemoveOldWeaponListener();

        if (newWeapon == null)
        {
            return;
        }
        
        currentWeapon = newWeapon;

        currentWeapon.IsReloading += OnStartReloading;
    }

    /// <summary>
    /// Nothing to apply; the bubble is driven only by reload events.
    /// </summary>
    public override void ApplyCachedInformation()
    {
    }
}
