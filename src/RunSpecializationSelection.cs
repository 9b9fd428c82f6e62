/*
 * A singleton that holds the chosen specialization and raises OnSpecializationChanged when it
 * changes.
 */
using System;
using UnityEngine;

public class RunSpecializationSelection : GameObjectSingleton<RunSpecializationSelection>
{
    public event Action<RunSpecialization> OnSpecializationChanged;
    [SerializeField] private RunSpecialization runSpecialization;

    public RunSpecialization CurrentRunSpecialization => runSpecialization;

    public void ChangeSpecilization(RunSpecialization specialization){
        // Reselecting the current specialization raises no event.
        if(runSpecialization == specialization) {
            return;
        }

        runSpecialization = specialization;
        OnSpecializationChanged?.Invoke(runSpecialization);
    }
}
