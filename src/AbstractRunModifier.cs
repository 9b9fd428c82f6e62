/*
 * Base asset for run modifiers. Subclasses implement activation and disabling, and this class
 * exposes an inspector-set scope, a reset flag, and an upper-cased localized name and description.
 */
using UnityEngine;

public abstract class AbstractRunModifier : ScriptableObject, IEncyclopediaEntry, IRunModifier
{
    [SerializeField]
    private bool needsReset;
    public bool NeedsReset => needsReset;

    [SerializeField]
    protected string name;

    [SerializeField]
    protected string description;

    [SerializeField]
    private Sprite icon;

    [SerializeField]
    private ModifierScope scope = ModifierScope.Game;

    public virtual string Name => Loca.Get(name).ToUpper();

    public ModifierScope Scope => scope;

    public Sprite Icon => icon;

    public virtual string Description => Loca.Get(description).ToUpper();

    /// <summary>
    /// Id is the unlocalized name key, so it does not change with the language.
    /// </summary>
    public string Id => name;

    public abstract void ActivateModifier();

    public abstract void DisableModifier();
    
}
