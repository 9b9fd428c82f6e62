/*
 * An editor asset holding one weapon kind's presentation and base data: sprites, sounds, prefabs,
 * muzzle and animation settings, base stats and localization keys. Most members return a
 * serialized field unchanged. The text properties turn stored keys into strings through Loca, and
 * three setters write back to the asset.
 */
using UnityEngine;

public class WeaponInformation : ScriptableObject, IEncyclopediaEntry, IFlavourText
{
    /// <summary>
    /// This also forms the name key: an id of sword reads weapons/sword.
    /// </summary>
    [SerializeField] private string id;
    /// <summary>
    /// Holds a key suffix rather than display text; Description prefixes it with weapons/ before
    /// the lookup.
    /// </summary>
    [SerializeField] private string description;
    /// <summary>
    /// This initializer and the true defaults below give the values a newly created asset starts
    /// with; saved assets keep their own values.
    /// </summary>
    [SerializeField] private float animationSpeed = 0.5f;
    [SerializeField] private PixelExplosion _bulletShell;
    [SerializeField] private Sprite[] animationSprites;
    [SerializeField] private BaseWeaponStats baseStats;
    [SerializeField] private string flavourText;
    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private bool flipFacingAxis;
    [SerializeField] private int itemRank;
    [SerializeField] private bool justHitTargetedEnemy;
    [SerializeField] private VariableSound meleeSound;
    [SerializeField] private Vector3 muzzlePosition;
    [SerializeField] private VariableSound pickUpSound;
    [SerializeField] private VariableSound shootSound;
    [SerializeField] private LayerMask sightCheckNegationMask;
    /// <summary>
    /// This flag and sightCheckNegationMask are exposed separately and not combined here.
    /// </summary>
    [SerializeField] private bool useSightCheckNegation;
    [SerializeField] private Sprite weaponIcon;
    [SerializeField] private GameObject weaponWorldRepresentationPrefab;
    [SerializeField] private bool dealsAllwaysDamage;
    [SerializeField] private bool useMuzzleFlash = true;
    [SerializeField] private bool animateOnlyWhenShooting;
    [SerializeField] private bool animateOnceAfterShooting;
    [SerializeField] private MuzzleSetting muzzleSetting;
    [SerializeField] private bool useMuzzleLight = true;
    [SerializeField] private bool showMeleeTrail = true;

    public string FlavourText
    {
        get
        {
            // A key unknown to Loca yields an empty string. WeaponName and Description make no
            // such check.
            if (!Loca.exists(flavourText))
            {
                return string.Empty;
            }

            return Loca.Get(flavourText);
        }
    }

    public bool ShowMeleeTrail
    {
        get { return showMeleeTrail; }
        // Writes the asset that every weapon using it shares, so the change applies to all of
        // them.
        set { showMeleeTrail = value; }
    }

    public bool DealsAllwaysDamage
    {
        get { return dealsAllwaysDamage; }
    }

    public bool UseMuzzleFlash
    {
        get
        {
            return useMuzzleFlash;
        }
    }

    public Vector3 MuzzlePosition
    {
        get
        {
            return muzzlePosition;
        }
    }

    public bool JustHitTargetedEnemy
    {
        get
        {
            return justHitTargetedEnemy;
        }
    }


    public string WeaponName
    {
        get
        {
            // Looked up again on every read; nothing is cached.
            return Loca.Get("weapons/" + id);
        }
    }

    public Sprite WeaponIcon
    {
        get
        {
            return weaponIcon;
        }
    }

    public GameObject BulletPrefab
    {
        get
        {
            return bulletPrefab;
        }
    }

    public PixelExplosion BulletShell
    {
        get
        {
            return _bulletShell;
        }
    }

    public int WeaponRank
    {
        get
        {
            return itemRank;
        }
    }

    public VariableSound ShootSound
    {
        get
        {
            return shootSound;
        }
    }

    public VariableSound MeleeSound
    {
        get
        {
            return meleeSound;
        }
    }

    public VariableSound PickUpSound
    {
        get
        {
            return pickUpSound;
        }
    }

    public bool FlipFacingAxis
    {
        get
        {
            return flipFacingAxis;
        }
    }

    public GameObject WeaponWorldRepresentationPrefab
    {
        get
        {
            return weaponWorldRepresentationPrefab;
        }
    }

    public BaseWeaponStats BaseStats
    {
        get
        {
            return baseStats;
        }
    }

    public bool UseSightCheckNegation
    {
        get
        {
            return useSightCheckNegation;
        }
    }

    public LayerMask SightCheckNegationMask
    {
        get
        {
            return sightCheckNegationMask;
        }
    }

    public Sprite[] AnimationSprites
    {
        get
        {
            return animationSprites;
        }
    }

    public float AnimationSpeed
    {
        get
        {
            return animationSpeed;
        }
    }

    public bool AnimateOnlyWhenShooting
    {
        get { return animateOnlyWhenShooting; }
    }

    public bool AnimateOnceAfterShooting
    {
        get { return animateOnceAfterShooting; }
    }

    public string Id
    {
        get { return id; }
    }

    /// <summary>
    /// Icon, Name and Description forward to the weapon-specific members, so both routes return the
    /// same values.
    /// </summary>
    public Sprite Icon
    {
        get { return WeaponIcon; }
    }

    public string Name
    {
        get { return WeaponName; }
    }

    public string Description
    {
        get { return Loca.Get("weapons/" + description); }
    }

    public MuzzleSetting MuzzleSetting
    {
        get { return muzzleSetting; }
        // This is the same kind of shared-asset write as the ShowMeleeTrail setter.
        set { muzzleSetting = value; }
    }

    public bool UseMuzzleLight
    {
        get { return useMuzzleLight; }
        set { useMuzzleLight = value; }
    }
}
