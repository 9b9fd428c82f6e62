/*
 * Inspector-edited asset that holds one difficulty's id, its enemy and spawn scaling numbers, and
 * its cassette and stamp sprites, all exposed read-only. It is created from the editor's create
 * menu.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "RA/Difficulty/DifficultySettings")]
public class Difficulty : ScriptableObject
{
    [SerializeField]
    private string difficultyId;

    /// <summary>
    /// The scaling values are returned exactly as stored, with no clamping or default. A value left
    /// at zero in the asset reaches every reader as zero.
    /// </summary>
    [SerializeField]
    private float enemyDMGMultiplier;

    [SerializeField]
    private float enemyHealthMultiplier;

    [SerializeField]
    private float spawnAmountModifier;

    [SerializeField]
    private float spawnFrequencyModifier;

    [SerializeField]
    private Sprite standardCassete;

    [SerializeField]
    private Sprite dailyModeCassete;

    [SerializeField]
    private Sprite dailyModeStamp;

    public float EnemyHealthMultiplier => enemyHealthMultiplier;

    public float EnemyDMGMultiplier => enemyDMGMultiplier;

    public float SpawnAmountModifier => spawnAmountModifier;

    public float SpawnFrequencyModifier => spawnFrequencyModifier;

    public string DifficultyId => difficultyId;

    public Sprite StandardCassete => standardCassete;

    public Sprite DailyModeCassete => dailyModeCassete;

    public Sprite DailyModeStamp => dailyModeStamp;
}
