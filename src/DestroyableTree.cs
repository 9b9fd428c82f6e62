/*
 * Tree that an explosive hit fells. Every damage call raises BeforeDamage and ReceivedDamage, but
 * only explosive damage clears intact. Once felled it plays the explosion tweenimation, hides the
 * shadow, shows the trunk, moves the trunk to the tree's parent, and destroys the tree object two
 * seconds later.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class DestroyableTree : MonoBehaviour, IDamagable {

    [SerializeField] private Tweenimator tweenimator;
    [SerializeField] private Tweenimation explosion;

    [SerializeField] private GameObject trunk;
    [SerializeField] private GameObject shadow;

	private bool intact = true;

    public bool IsCompletelyDamaged => !intact;

    public float RemainingLifePercentage => intact ? 1 : 0;

    public Vector3 Position => transform.position;

    public event Action<IDamagable, Damage> ReceivedDamage;
    public event Action<IDamagable, Damage> BeforeDamage;

    public void DealDamage(Damage damage){
		if (IsCompletelyDamaged)
			return;

        // Other damage types still reach the events below but leave the tree standing.
        if(damage.damageType == DamageType.Explosive)
            intact = false;

        this.BeforeDamage?.Invoke(this, damage);
        this.ReceivedDamage?.Invoke(this, damage);

		if (!IsCompletelyDamaged)
			return;

        tweenimator.PlayAnimation(explosion);
        shadow.SetActive(false);
        trunk.SetActive(true);
        // Moving the trunk to the parent keeps it in the scene when Finish destroys this object.
        trunk.transform.parent = transform.parent;
        DOVirtual.DelayedCall(2, Finish);
    }

    private void Finish() {
        Destroy(this.gameObject);
    }
}
