/*
 * A pulsing area effect placed under a character. On each tick it puts a copy of itself on
 * characters in range that are not infected yet, fires the heal usable at each newly infected
 * position and shows item feedback. When upgraded, it also heals its own host on every tick. After
 * duration it stops being active, shrinks and fades, and destroys itself a further duration later.
 */
using DG.Tweening;
using UnityEngine;

public class Infection : PulsingAreaOfEffect<CharacterBehaviour>
{
    [SerializeField] private GameObject infectionPrefab;
    [SerializeField] private SpriteRenderer renderer;
    [SerializeField] private float duration;
    [SerializeField] private Color inactiveColor;
    [SerializeField] private BaseItemDefinition itemRef;
    [SerializeField] private float feedbackShowTime;
    [SerializeField] private bool isUpgraded;
    [SerializeField] private int upgradeHealAmount;
    private CharacterBehaviour myChar;

    private ItemFeedbackManager itemFeedbackManager;
    private ClickerUsable healerClicker;

    public float Duration { get => duration; set => duration = value; }
    public bool IsUpgraded { get => isUpgraded; set => isUpgraded = value; }

    protected override void onEnableImpl()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        // The third argument makes the delay ignore time scale.
        DOVirtual.DelayedCall(duration, StopBeingInfectious, true);

        // The heal usable is fired directly on each spread, so the infection never pays tokens for
        // it.
        healerClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>().HealUsable;
    }

    public void SetRadius(float newRadius)
    {
        EffectRadius = newRadius;
        // The visual scale is radius / 4, for example 0.5 for a radius of 2; a zero duration
        // applies the scale at once.
        renderer.transform.DOScale(newRadius / 4, 0);
    }

    private void StopBeingInfectious()
    {
        IsActive = false;
        renderer.transform.DOScale(.25f, 1f);
        renderer.DOColor(inactiveColor, 1);
        // The object lives about twice duration in total after being enabled.
        Destroy(gameObject, duration);
    }

    protected override void tick()
    {
        TryToInfect();
        if (isUpgraded)
        {
            // Heals the host by upgradeHealAmount on every tick, even with no one in range to
            // infect.
            myChar.Character.Stats.Heal(upgradeHealAmount);
        }
    }

    private void ApplyHealEffects(Vector3 pos)
    {
        healerClicker.ForceUseAtPosition(pos);
    }

    private void TryToInfect()
    {
        foreach (var target in targetsInArea())
        {
            // The check skips the host, which carries this infection, as well as any character
            // already infected, so each character is infected once.
            if (target.GetComponentInChildren<Infection>() != null)
            {
                continue;
            }

            Instantiate(infectionPrefab, target.transform);
            ApplyHealEffects(target.Position);
            // The feedback manager is looked up only on the first spread.
            if (itemFeedbackManager == null)
            {
                itemFeedbackManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ItemFeedbackManager>();
            }

            itemFeedbackManager.PlaceBarFeedback(itemRef.Icon, feedbackShowTime);
        }
    }
}
