/*
 * Applies the same lock rule to weapons, testing each WeaponTypeSpecification's WeaponInformation.
 */
using System.Linq;
using BitStrap;
using UnityEngine;

public class UnlockedWeaponCategoryFilter : AbstractObjectListFilter, IIgnorableFilter
{
    public bool IgnoreFilter { get; set; }

    [SerializeField] private RunSpecializationList runSpecializationList;

    protected override bool Filter<T2>(T2 elem) {
        // Unlike the other filters, IgnoreFilter lets everything through here, even elements that
        // are not WeaponTypeSpecification.
        if(IgnoreFilter) { return true; }
        RunSpecialization[] specializations = runSpecializationList.Objects<RunSpecialization>();
        WeaponTypeSpecification elemAsWeapon = elem as WeaponTypeSpecification;

        return elemAsWeapon != null
               && (!specializations.Any(r => r.Locks(elemAsWeapon.WeaponInformation))
               || specializations.Any(runSpecialization => runSpecialization.IsAvailable(elemAsWeapon.WeaponInformation)));
    }
}
