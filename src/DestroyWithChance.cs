/*
 * Returns this object to the pool with a chance read from an IChanceSetting asset, rolled at Start
 * and at each later enable.
 */
using UnityEngine;

public class DestroyWithChance : MonoBehaviour
{
    private float chance;

    [SerializeField]
    private ScriptableObject setting;

    private bool ranStart;

    private void Start()
    {
        // OnEnable runs before Start on the first enable, so this flag stops that first call from
        // rolling.
        ranStart = true;
        performDestroy();
    }

    private void OnEnable()
    {
        performDestroy();
    }

    private void performDestroy()
    {
        if (!ranStart)
        {
            return;
        }
        if (!(setting is IChanceSetting destroySetting))
        {
            return;
        }
        chance = destroySetting.DestroyChance;
        if (UnityEngine.Random.Range(0f, 1f) <= chance)
        {
            GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(transform);
        }
    }
}
