/*
 * Hides signature objects of specializations other than the one currently selected.
 */
using System.Linq;
using UnityEngine;

public class RunSpecializationSignatureFilter : AbstractObjectListFilter, IIgnorableFilter {
    public bool IgnoreFilter { get; set; }

    [SerializeField] private RunSpecializationList runSpecializationList;

    protected override bool Filter<T2>(T2 elem) {
        RunSpecialization currentRunSpecialization = GameObjectSingleton<RunSpecializationSelection>.Instance.CurrentRunSpecialization;
        // These two rejections apply even when IgnoreFilter is set.
        if (currentRunSpecialization == null) {
            return false;
        }
        
        ScriptableObject elemAsScriptable = elem as ScriptableObject;
        if(elemAsScriptable == null) {
            return false;
        }
        RunSpecialization[] specializations = runSpecializationList.Objects<RunSpecialization>();

        // An element passes unless a different specialization lists it as a signature. The current
        // specialization's own signatures and non-signature objects both pass.
        return IgnoreFilter || specializations.All(s => s == currentRunSpecialization || !s.IsSignature(elemAsScriptable));
    }
}
