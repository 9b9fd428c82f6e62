/*
 * Shows one room slot, chosen by index from the slot manager, as an icon card. Start fills in the
 * empty-room texts, subscribes to the slot's equip change and the manager's unlock event, and
 * applies the current lock state and room. Locked slots are dimmed to half alpha with a lock icon,
 * while unlocked empty slots show a build button. Equipping a room fills in its name, description
 * and icon and plays a delayed hammer animation. OnDestroy removes both subscriptions.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomGuiRepresentation : AbstractSelectableIcon
{
    [SerializeField] private RoomSlotManager slotManager;
    [SerializeField] private int index;

    private RoomSlot slot;

    [SerializeField] private TextMeshProUGUI nameField;
    [SerializeField] private TextMeshProUGUI descriptionField;
    [SerializeField] private Image imageField;
    [SerializeField] private CanvasGroup iconCanvasGroup;
    [SerializeField] private CanvasGroup backgroundCanvasGroup;
    [SerializeField] private GameObject lockIcon;
    [SerializeField] private GameObject buildButton;

    [Header("Upgrade")]
    [SerializeField] private Animator hammerAnimator;

    private GameObject spawnedRepresentation;

    public int Index
    {
        get { return index; }
    }

    private void Start()
    {
        nameField.text = Loca.Get("rooms/empty_room");
        descriptionField.text = Loca.Get("rooms/empty_room_description");

        // Index must lie within the manager's Slots range.
        slot = slotManager.Slots[index];
        slot.SlotEquipChanged += SlotEquipChanged;

        slotManager.OnSlotUnlocked += OnSlotUnlocked;

        SetUnlockedState(slot.IsUnlocked);
        // Called once with the current content so a room equipped before this card started is
        // shown; null leaves the empty-room texts.
        SlotEquipChanged(slot, slot.EquippedContent);
    }

    private void OnSlotUnlocked(RoomSlot _slot)
    {
        // Every unlock is broadcast to all cards, so each card ignores slots other than its own.
        if (_slot != slot)
            return;

        SetUnlockedState(true);
    }

    private void SetUnlockedState(bool unlocked)
    {
        float alpha = unlocked ? 1f : 0.5f;
        iconCanvasGroup.alpha = alpha;
        backgroundCanvasGroup.alpha = alpha;
        lockIcon.SetActive(!unlocked);
        // The build button needs both an unlocked slot and no equipped room.
        buildButton.SetActive(unlocked && slot.EquippedContent == null);
    }

    private void OnDestroy()
    {
        if (slot != null)
            slot.SlotEquipChanged -= SlotEquipChanged;

        if (slotManager != null)
            slotManager.OnSlotUnlocked -= OnSlotUnlocked;
    }

    private void SlotEquipChanged(ISlot<RoomDefinition> slot, RoomDefinition definition)
    {
        // Only a non-null room updates the card.
        if (definition != null)
            SetRoom(definition);
    }

    private void SetRoom(RoomDefinition room)
    {
        buildButton.SetActive(false);
        nameField.text = room.Name;
        descriptionField.text = room.Description;

        imageField.sprite = room.Icon;
        // Resizes the image to the sprite's own pixel size, so each room icon keeps its
        // dimensions.
        imageField.SetNativeSize();

        PlayHammerAnimation();
    }

    /// <summary>
    /// Select, Highlight and Deselect do nothing for this card.
    /// </summary>
    public override void Select()
    {

    }

    public override void Highlight()
    {

    }

    public override void Deselect()
    {

    }

    private void PlayHammerAnimation()
    {
        // Fires after 0.15 seconds; the animator needs a trigger parameter named "hammer".
        DOVirtual.DelayedCall(0.15f, () =>
                                    {
                                        hammerAnimator.SetTrigger("hammer");
                                    });
    }


}
