using UnityEngine;

/// <summary>
/// A belt piece between factory stations; its animation runs toward or away from the central
/// point and halts when the machine is stopped.
/// </summary>
public class ConveyorBelt : MonoBehaviour, IMachineStoppableComponent
{
    [SerializeField] private Animator beltAnimator;

    public bool Flipped { get; private set; }

    public bool Running { get; private set; } = true;

    private void Awake()
    {
        if (beltAnimator == null)
        {
            beltAnimator = GetComponentInChildren<Animator>();
        }
        apply();
    }

    public void FlipDirection()
    {
        Flipped = !Flipped;
        apply();
    }

    public void Stop()
    {
        Running = false;
        apply();
    }

    private void apply()
    {
        if (beltAnimator != null)
        {
            beltAnimator.speed = Running ? (Flipped ? -1f : 1f) : 0f;
        }
    }
}
