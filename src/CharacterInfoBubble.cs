using UnityEngine;

/// <summary>
/// Info bubble for a survivor portrait (character and equipped weapon) or for a single weapon,
/// optionally compared with another weapon and flipped to the other side of its target.
/// </summary>
public class CharacterInfoBubble : AbstractInfoBubble
{
    [SerializeField] private RectTransform flipRoot;
    [SerializeField] private WeaponComparisonBubble comparisonBubble;
    [SerializeField] private Transform comparisonPivot;

    private PopupCharacterDisplay characterDisplay;
    private PopupWeaponDisplay weaponDisplay;

    private CharacterPortrait cachedCharacter;
    private InventoryWeapon cachedWeapon;
    private InventoryWeapon cachedComparison;
    private bool cachedFlip;
    private Vector2 defaultPivot;

    protected override void Awake()
    {
        base.Awake();
        characterDisplay = GetComponent<PopupCharacterDisplay>();
        weaponDisplay = GetComponent<PopupWeaponDisplay>();
        if (flipRoot != null)
        {
            defaultPivot = flipRoot.pivot;
        }
    }

    /// <summary>
    /// Shows the survivor and the weapon it has equipped.
    /// </summary>
    public void SetCachedInformation(CharacterPortrait character)
    {
        cachedCharacter = character;
        cachedWeapon = character != null ? character.EquippedWeapon : null;
        cachedComparison = null;
        cachedFlip = false;
    }

    /// <summary>
    /// Shows a weapon alone; clears any comparison and flip set before.
    /// </summary>
    public void SetCachedInformation(InventoryWeapon weapon)
    {
        cachedCharacter = null;
        cachedWeapon = weapon;
        cachedComparison = null;
        cachedFlip = false;
    }

    public void SetCachedWeaponComparison(InventoryWeapon weapon)
    {
        cachedComparison = weapon;
    }

    public void SetCachedFlip(bool flip)
    {
        cachedFlip = flip;
    }

    public override void ApplyCachedInformation()
    {
        if (flipRoot != null)
        {
            flipRoot.pivot = cachedFlip ? new Vector2(1f - defaultPivot.x, defaultPivot.y) : defaultPivot;
        }

        if (characterDisplay != null)
        {
            characterDisplay.ApplyCharacter(cachedCharacter);
        }

        // With a portrait and no weapon, the empty weapon panel offers equipping one.
        weaponDisplay.ApplyWeapon(cachedWeapon);

        if (comparisonBubble == null)
        {
            return;
        }

        // Comparing a weapon with itself shows nothing new.
        if (cachedComparison != null && cachedComparison != cachedWeapon)
        {
            comparisonBubble.SetCachedInformation(cachedComparison);
            comparisonBubble.SetTarget(comparisonPivot != null ? comparisonPivot.position : transform.position);
        }
        else
        {
            comparisonBubble.Hide();
        }
    }

    protected override void OnClose()
    {
        if (comparisonBubble != null)
        {
            comparisonBubble.Hide();
        }
    }
}
