/*
 * Icon for an encyclopedia entry in the daily mode UI. Apply stores the entry and shows its icon.
 * Highlighting places the shared encyclopedia info bubble at the anchor and fills it with the
 * entry, deselecting hides it, and selecting does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyModeIcon : AbstractSelectableIcon
{
    [SerializeField]
    private Image imageField;

    public IEncyclopediaEntry Entry;
    private DailyModePanel dailyPanel;
    private EncyclopediaInfoBubble bubble;

    public virtual void Apply(IEncyclopediaEntry entry)
    {
        Entry = entry;
        // The image field is optional; without it, only Entry is stored.
        if (imageField != null)
        {
            imageField.sprite = Entry.Icon;
            imageField.SetNativeSize();
        }
    }

    private void Start()
    {
        dailyPanel = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<DailyModePanel>();
        bubble = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<EncyclopediaInfoBubble>();
    }

    public override void Select()
    {
    }

    public override void Highlight()
    {
        // The bubble comes from the singleton lookup in Start; if none was found, highlighting and
        // deselecting do nothing.
        if (bubble == null)
        {
            return;
        }

        bubble.SetTarget(bubbleAnchorPoint.position);
        bubble.CacheEncyclopediaEntry(Entry, false);
    }

    public override void Deselect()
    {
        if (bubble == null)
        {
            return;
        }

        bubble.Hide();
    }
}
