/*
 * Gives an entity its own buff accounting and clears every buff whenever the component is
 * disabled.
 */
using UnityEngine;

public class EntityBuffs : MonoBehaviour, IBuffAccountingProvider
{
    private readonly BuffAccounting buffAccounting = new BuffAccounting();
    public IBuffAccounting BuffAccounting
    {
        get { return buffAccounting; }
    }

    private void OnDisable()
    {
        buffAccounting.ClearAll();
    }
}
