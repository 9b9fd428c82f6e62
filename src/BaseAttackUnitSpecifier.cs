/*
 * Collects the BaseAttackable children at Awake, hides them right away, and toggles their
 * GameObjects on Activate and Deactivate.
 */
using UnityEngine;

public class BaseAttackUnitSpecifier : MonoBehaviour
{
    public BaseAttackable[] Attackables { get; private set; }

    private void Awake()
    {
        Attackables = GetComponentsInChildren<BaseAttackable>();
        Deactivate();
    }

    public void Activate()
    {
        foreach (var attackable in Attackables)
        {
            attackable.gameObject.SetActive(true);
        }
    }

    public void Deactivate()
    {
        // This guards against Deactivate being called before Awake has filled the array.
        if (Attackables == null)
            return;

        foreach (var attackable in Attackables)
        {
            attackable.gameObject.SetActive(false);
        }
    }
}
