/*
 * Keeps only WeaponTypeSpecification elements. With IgnoreFilter set, any weapon type passes.
 * Otherwise the rarity must match and the type must not be in exclude. Elements that are not
 * weapon types are always rejected.
 */
using System.Linq;
using MapObjectCreation;
using UnityEngine;
using UnityEngine.Serialization;

public class WeaponRarityFilter : AbstractObjectListFilter, IIgnorableFilter
{
    [SerializeField] private Rarity rarityToSearch;
    [SerializeField] private WeaponTypeSpecification[] exclude;

    public Rarity RarityToSearch => rarityToSearch;
    public bool IgnoreFilter { get; set; }

    protected override bool Filter<T>(T elem)
    {
        var i = elem as WeaponTypeSpecification;

        return i != null && (IgnoreFilter ||
                             (i.Rarity == rarityToSearch && !exclude.Contains(i)));
    }
}
