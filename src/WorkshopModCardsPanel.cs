/*
 * A card choice panel for picking one weapon mod from a given set. ShowModSelection stores the set
 * and a callback, opens the panel, spawns one card per mod with staggered intro delays, and
 * highlights the first card after twice the initial delay. Choosing a card passes its mod to the
 * callback once and closes the panel. Any close stops the pending highlight and returns focus to
 * the slot remembered by WorkshopPanel.
 */
using System;
using DG.Tweening;

public class WorkshopModCardsPanel : AbstractCardChoicePanel
{
    private WeaponModSpec[] mods;

    private Action<WeaponModSpec> cachedCallback;

    private Tween selectionTween;

    protected override void Start()
    {
        base.Start();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopModCardsPanel>();
        ClosePanel(instant: true);
    }

    public void ShowModSelection(WeaponModSpec[] _mods, Action<WeaponModSpec> confirmCallback)
    {
        cachedCallback = confirmCallback;
        mods = _mods;
        OpenPanel();
        DisplayCards();
        selectionTween = DOVirtual.DelayedCall(initialCardDelay * 2f, delegate
        {
            DefferedTryHighlightItem(0, playSound: true);
        });
    }

    protected override void SetUpCachedCards()
    {
        int cardIndex = 0;
        foreach (WeaponModSpec weaponModSpec in mods)
        {
            WeaponModCard weaponModCard = UnityEngine.Object.Instantiate(itemPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity, content) as WeaponModCard;
            weaponModCard.SetMod(weaponModSpec);
            // Card n starts after initialCardDelay plus n times delayPerCard, so the cards animate
            // in one after another.
            weaponModCard.SetupAnimation(initialCardDelay + delayPerCard * (float)cardIndex);
            spawnedItems.Add(weaponModCard);
            cardIndex++;
        }
    }

    public override void SelectItem(AbstractSelectableIcon item)
    {
        WeaponModCard card = item as WeaponModCard;
        cachedCallback?.Invoke(card.Mod);
        cachedCallback = null;
        ClosePanel();
    }

    public override void HandleCancelButton()
    {
        ClosePanel();
    }

    public override void ClosePanel(bool instant = false)
    {
        base.ClosePanel(instant);
        selectionTween?.Kill();
        GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorkshopPanel>().ReselectPrevious();
    }
}
