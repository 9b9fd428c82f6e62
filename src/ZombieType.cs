using UnityEngine;

/// <summary>
/// Stats, looks and prefabs of one kind of zombie; also its encyclopedia entry.
/// </summary>
[CreateAssetMenu(fileName = "ZombieType", menuName = "Zombies/Zombie Type", order = 0)]
public class ZombieType : ScriptableObject, IEncyclopediaEntry
{
    [SerializeField] private string id;
    [SerializeField] private string zombieName;
    [SerializeField] private string description;
    [SerializeField] private Sprite icon;
    [SerializeField] private Rarity rarity;

    [Header("Stats")]
    [SerializeField] private float maxHealth = 10;
    [SerializeField] private float movementSpeed = 1;
    [SerializeField] private float meleeRange = 1;
    [SerializeField] private float damage = 1;
    [SerializeField] private float attacksPerSecond = 1;

    [Header("Prefabs")]
    [SerializeField] private StupidEnemy[] leveledPrefabs;
    [SerializeField] private DeathGorePreset gorePreset;

    public string Id => id;

    public Sprite Icon => icon;

    public string Name => Loca.Get(zombieName);

    public string Description => Loca.Get(description);

    public Rarity Rarity => rarity;

    public float MaxHealth => maxHealth;

    public float MovementSpeed => movementSpeed;

    public float MeleeRange => meleeRange;

    public float Damage => damage;

    public float AttacksPerSecond => attacksPerSecond;

    /// <summary>
    /// The prefabs of this type, one per level they start at.
    /// </summary>
    public StupidEnemy[] LeveledPrefabs => leveledPrefabs ?? new StupidEnemy[0];

    public DeathGorePreset GorePreset => gorePreset;
}
