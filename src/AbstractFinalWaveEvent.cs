/*
 * Base for final-wave events. The public IWaveProgress entry points StartWaveProgress and Cleanup
 * forward to the FinalWavePrepare and CleanupImpl hooks that subclasses implement.
 */
using UnityEngine;

public abstract class AbstractFinalWaveEvent : MonoBehaviour, IWaveProgress
{
    [SerializeField] private string eventName;
    public abstract float Progress { get; }

    public abstract string ProgressRepresentation { get; }

    protected abstract void FinalWavePrepare();

    public void StartWaveProgress()
    {
        FinalWavePrepare();
    }
    protected abstract void CleanupImpl();
    public void Cleanup()
    {
        CleanupImpl();
    }
}
