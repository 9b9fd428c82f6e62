/*
 * Base for world pickups that are looted once by dragging them onto a character. Awake caches the
 * transform and starting scale and adds a DragLootToCharacters component unless a subclass turns
 * that off. OnEnable resets the claimers set and the looted flag, so a pooled instance can be
 * looted again. DraggedToCharacter finds the character's LootSack and passes it to Loot, which
 * records the looter and runs the subclass's lootImpl only the first time. A subclass such as
 * RewardWorldspaceLoot then calls lootAnimation, which plays the sound, shrinks the object to zero
 * and returns it to the pool or calls back.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class AbstractCurrencyLoot : MonoBehaviour, ICharacterTarget, ILimitedCharacterTarget, IDraggableLoot
{
    [SerializeField]private int _maxClaims = 1;

    protected LootSack looter;

    [SerializeField] VariableSound lootingSound;

    protected Transform myTransform;
    private Vector3 initialScale;

    protected abstract void lootImpl();

    public bool WasLootet {get; set;}

    public virtual bool IsDraggableBy(CharacterBehaviour character)
    {
        return !WasLootet;
    }

    /// <summary>
    /// A subclass overrides this with false to stop Awake from adding DragLootToCharacters.
    /// </summary>
    protected virtual bool AddDraggingComponent => true;

    public virtual Vector3 Position => myTransform.position;

    public int MaxClaims => _maxClaims;
    public HashSet<CharacterBehaviour> Claimers { get; private set; }
    public LootSack Looter
    {
        get => looter;
        set => looter = value;
    }

    private void Awake()
    {
        myTransform = transform;

        initialScale = myTransform.localScale;

        if (AddDraggingComponent)
            gameObject.AddComponent<DragLootToCharacters>();
    }

    private void OnEnable()
    {
        // A new set is made on each enable, so claimers from an earlier pooled use do not carry
        // over.
        Claimers = new HashSet<CharacterBehaviour>();
        WasLootet = false;

        onEnable();
    }

    private void OnDisable()
    {
    }

    protected virtual void onEnable()
    {
    }

    private void Start()
    {
        startImpl();
    }

    protected virtual void startImpl()
    {
    }

    public void PlayLootSound()
    {
        if (lootingSound != null)
        {
            GameObjectSingleton<AmbientSoundManager>.Instance.TryToPlaySound(lootingSound, myTransform.position);
        }
    }

    public void DraggedToCharacter(CharacterBehaviour character)
    {
        LootSack looter = character.GetComponent<LootSack>();
        if (looter != null)
        {
            Loot(looter);
        }
    }

    public virtual void Loot(LootSack looter)
    {
        // Looter is assigned before the looted check, so a second Loot call replaces it even
        // though lootImpl does not run again.
        Looter = looter;
        if (WasLootet)
        {
            return;
        }

        WasLootet = true;
        lootImpl();
    }

    protected virtual void lootAnimation(bool destroy = true, System.Action nonDestroyFinishCallback = null)
    {
        PlayLootSound();

        // The scale is restored after the pool return or callback, so the next spawn of this
        // instance appears at its original size and not at zero.
        myTransform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            if (destroy)
            {
                GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(myTransform);
            }
            else
            {
                nonDestroyFinishCallback?.Invoke();
            }

            myTransform.localScale = initialScale;
        });
    }
}
