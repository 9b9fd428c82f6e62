using DG.Tweening;
using UnityEngine;

/// <summary>
/// A station of a factory production line: it sends items along the belt to its Destination,
/// which receives them on arrival. A stopped machine neither sends nor uses items.
/// </summary>
public abstract class AbstractFactoryMachine : MonoBehaviour, IMachineStoppableComponent
{
    [SerializeField] private float itemTravelTime = 2f;
    [SerializeField] private Transform outputPoint;

    public AbstractFactoryMachine Destination { get; set; }

    public bool Stopped { get; private set; }

    public abstract void ReceiveItem(FactoryItem item);

    protected void SendItem(FactoryItem prefab)
    {
        if (Stopped || prefab == null || Destination == null)
        {
            return;
        }
        AbstractFactoryMachine target = Destination;
        Vector3 start = outputPoint != null ? outputPoint.position : transform.position;
        FactoryItem item = Instantiate(prefab, start, Quaternion.identity, transform.parent);
        item.transform.DOMove(target.transform.position, itemTravelTime).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (item == null)
            {
                return;
            }
            if (target == null)
            {
                Destroy(item.gameObject);
                return;
            }
            target.ReceiveItem(item);
        });
    }

    public virtual void Stop()
    {
        Stopped = true;
    }
}
