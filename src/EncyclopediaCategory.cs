/*
 * Abstract asset describing one encyclopedia category: its name, icon and grid layout values, with
 * subclasses supplying the entries it lists.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public abstract class EncyclopediaCategory : ScriptableObject
{
    [SerializeField]
    private string categoryName;

    [SerializeField]
    private Sprite categoryIcon;

    public string CategoryName
    {
        get => categoryName;
    }

    public Sprite CategoryIcon
    {
        get => categoryIcon;
    }

    public Vector2 IconSize;
    public Vector2 IconSpacing;
    public Vector2Int GridSize;

    public bool forceIconSize;
    
    /// <summary>
    /// Odin shows this field in the inspector only while forceIconSize is ticked.
    /// </summary>
    [ShowIf("forceIconSize", true)]
    public Vector2 IconSizeOverride;

    public abstract IEncyclopediaEntry[] Contents { get; }
}
