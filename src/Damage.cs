/*
 * Describes one damage event: amount, crit data, direction, origin, dealer, type and id.
 */
using UnityEngine;

public struct Damage
{
	public float damage;

	public bool isCrit;

	public Vector3 direction;

	public Vector3 origin;

	public IDamageDealer dealer;

	public DamageType damageType;

	public int damageID;

	public float critMulti;
}
