/*
 * Marks the tutorial page read whenever the IDamagable reports damage. It uses the IDamagable on
 * containsDamagable, or else the nearest one on this object or its parents. It subscribes in Start
 * and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class RemoveTutorialOnDamage : MonoBehaviour
{
    [SerializeField]
    private TutorialPage tutorial;
    [SerializeField]
    private GameObject containsDamagable;

    private IDamagable damagable;

    private void Start()
    {
        if(containsDamagable == null)
        {
            damagable = GetComponentInParent<IDamagable>();
        } else
        {
            damagable = containsDamagable.GetComponent<IDamagable>();
        }
        damagable.ReceivedDamage += OnDamaged;
    }

    private void OnDestroy()
    {
        if(damagable != null)
        {
            damagable.ReceivedDamage -= OnDamaged;
        }
    }

    private void OnDamaged(IDamagable arg1, Damage arg2)
    {
        tutorial.MarkAsRead();
    }
}
