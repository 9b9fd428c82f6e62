/*
 * Shows a zombie type's description in an info bubble: SetZombie caches the type and
 * ApplyCachedInformation writes its Description into the text field.
 */
using TMPro;
using UnityEngine;

public class NewZombieDescriptionInfoBubble : AbstractInfoBubble
{
    [SerializeField]
    TextMeshProUGUI description;

    ZombieType cachedZombie;

    protected override void Awake()
    {
        base.Awake();
    }

    private void ShowBubble()
    {
        SetPanelExpanded(true);
    }

    public void SetZombie(ZombieType zombie)
    {
        cachedZombie = zombie;
    }

    public override void ApplyCachedInformation()
    {
        description.text = cachedZombie.Description;
    }
}
