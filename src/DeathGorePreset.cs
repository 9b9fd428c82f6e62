using UnityEngine;

/// <summary>
/// How an enemy type comes apart on death: the corpse left behind, how long it lies there and the
/// pixels that fly off.
/// </summary>
[CreateAssetMenu(fileName = "DeathGorePreset", menuName = "Zombies/Death Gore Preset")]
public class DeathGorePreset : ScriptableObject
{
    [SerializeField] private Sprite[] corpseSprites;
    [SerializeField] private Color corpseTint = new Color(0.6f, 0.6f, 0.6f, 1f);
    [SerializeField] private float corpseStayDuration = 3f;
    [SerializeField] private float corpseFadeDuration = 1f;
    [SerializeField] private float pushDistance = 0.5f;
    [SerializeField] private float critPushMultiplier = 2f;
    [SerializeField] private PixelExplosion pixelExplosion;
    [SerializeField] private float explosionSpread = 60f;

    public Sprite[] CorpseSprites => corpseSprites;

    public Color CorpseTint => corpseTint;

    public float CorpseStayDuration => corpseStayDuration;

    public float CorpseFadeDuration => corpseFadeDuration;

    public float PushDistance => pushDistance;

    public float CritPushMultiplier => critPushMultiplier;

    public PixelExplosion PixelExplosion => pixelExplosion;

    public float ExplosionSpread => explosionSpread;
}
