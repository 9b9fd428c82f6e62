/*
 * Gives a decorative zombie a random look from the currently selected zombie types, falling back
 * to one of the normal sprites. It waits for the AvailableZombieManager to initialize and re-rolls
 * whenever the selection changes. A type with an animator mapping gets its controller, and any
 * other type shows its icon as a static sprite.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

public class RandomZombieFromThreatLevel : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Animator animator;
    [SerializeField] private Sprite[] normalZombieSprites;
    [SerializeField] private ZombieAnimatorMapping[] mappings;
    

    public Sprite[] NormalZombieSprites { get => normalZombieSprites; set => normalZombieSprites = value; }

    private AvailableZombieManager availableManager;

    private void Start()
    {
        availableManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<AvailableZombieManager>();
        // Subscribed first so that selection changes re-roll whether or not the manager is
        // initialized yet.
        availableManager.OnSelectedZombiesUpdated += LoadZombie;
        if (availableManager.Initialized)
        {
            LoadZombie();
            return;
        }
        availableManager.OnInitialized += LoadZombie;
    }

    private void OnDestroy()
    {
        if (availableManager != null)
        {
            availableManager.OnInitialized -= LoadZombie;
            availableManager.OnSelectedZombiesUpdated -= LoadZombie;
        }
    }

    private void LoadZombie()
    {
        // Drops the initialization handler after its first run, so only selection updates trigger
        // later loads.
        if (availableManager != null)
            availableManager.OnInitialized -= LoadZombie;
        
        var availableZombies = availableManager.SelectedZombieTypes;

        //Convert availableZombies to ZombieType
        var zombieTypes = new System.Collections.Generic.List<ZombieType>();
        for (int i = 0; i < availableZombies.Count; i++)
        {
            var zombieType = availableZombies[i].ZombieType;
            if (zombieType != null)
                zombieTypes.Add(zombieType);
        }
        

        if (zombieTypes.Count == 0)
        {
            SetNormalZombie();
            return;
        }

        // The chance of a special type grows by 10% per type: three types give about 30%, and ten
        // or more always switch.
        var shouldChange = UnityEngine.Random.value >= 1f - (0.1f * zombieTypes.Count);
        if (shouldChange)
        {
            SetZombie(zombieTypes[UnityEngine.Random.Range(0, zombieTypes.Count)]);
        }
        else
        {
            SetNormalZombie();
        }
    }

    private void SetNormalZombie()
    {
        var targetSprite = NormalZombieSprites[UnityEngine.Random.Range(0, NormalZombieSprites.Length)];
        SetZombie(targetSprite);
    }

    public void SetZombie(ZombieType type)
    {
        // A type without a mapping shows its icon with the animator disabled.
        var target = mappings.Where(t => t.zombieType == type).FirstOrDefault();
        if (target == null)
        {
            SetZombie(type.Icon);
            return;
        }

        SetZombie(target.zombieType.Icon, target.controller);
    }

    /// <summary>
    /// With a controller the sprite is left to the animator, so the sprite argument goes unused.
    /// </summary>
    public void SetZombie(Sprite sprite, RuntimeAnimatorController controller = null)
    {
        if (controller == null)
        {
            animator.enabled = false;
            spriteRenderer.sprite = sprite;
        }
        else
        {
            animator.runtimeAnimatorController = controller;
            animator.enabled = true;
        }
    }

    [System.Serializable]
    public class ZombieAnimatorMapping
    {
        public ZombieType zombieType;
        public RuntimeAnimatorController controller;
    }
}
