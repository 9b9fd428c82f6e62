using System;
using UnityEngine;

/// <summary>
/// A power or ability that spends tokens of its token type (an energy or a special power) each
/// time it is used.
/// </summary>
public abstract class Usable : MonoBehaviour
{
    [Serializable]
    public class UsableMeta
    {
        public string name = string.Empty;
        public string description = string.Empty;
        public Sprite activeSprite;
    }

    [SerializeField] protected UsableMeta usableMeta = new UsableMeta();
    [SerializeField] private ScriptableObject tokenTypeAsset;
    [SerializeField] private int requiredAmountOfTokens = 1;
    [SerializeField] private VariableSound notEnoughEnergySound;

    protected IUsageToken tokenType;
    private int lastUsedFrame = -1;

    public event Action<Usable> WasUsed;
    public event Action<Usable> OnFinishedUsing;
    public event Action<Usable> OnUsedForFree;

    public UsableMeta Meta => usableMeta;

    public IUsageToken TokenType => tokenType ?? tokenTypeAsset as IUsageToken;

    public int OriginalRequiredAmountOfTokens => requiredAmountOfTokens;

    /// <summary>
    /// Subtracted from the original price; a negative reduction raises the price.
    /// </summary>
    public int TokenPriceReduction { get; set; }

    public int RequiredAmountOfTokens => Mathf.Max(0, requiredAmountOfTokens - TokenPriceReduction);

    public bool WasUsedThisFrame => lastUsedFrame == Time.frameCount;

    protected virtual void Awake()
    {
        tokenType = tokenTypeAsset as IUsageToken;
    }

    /// <summary>
    /// Called when the player picks this usable; by default it becomes the active usable that waits
    /// for a position.
    /// </summary>
    public virtual void Selected()
    {
        var manager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<UsableManager>();
        if (manager != null)
        {
            manager.ActivateUsable(this);
        }
    }

    /// <summary>
    /// Pays the tokens and tells listeners about the use.
    /// </summary>
    protected void NotifyUse()
    {
        lastUsedFrame = Time.frameCount;
        var price = RequiredAmountOfTokens;
        if (price > 0)
        {
            TokenType?.UseTokens(price);
        }

        WasUsed?.Invoke(this);

        if (price == 0 && requiredAmountOfTokens > 0)
        {
            OnUsedForFree?.Invoke(this);
        }
    }

    protected void NotifyFinishedUsing()
    {
        OnFinishedUsing?.Invoke(this);
    }

    protected virtual void NotEnoughEnergy()
    {
        if (notEnoughEnergySound != null)
        {
            GameObjectSingleton<SoundSpawner>.Instance.PlaySound(notEnoughEnergySound);
        }
    }
}
