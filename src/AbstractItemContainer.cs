/*
 * Character target that holds one pickup, which subclasses expose and hand out; its position is
 * the transform's.
 */
using UnityEngine;

public abstract class AbstractItemContainer : MonoBehaviour, ICharacterTarget {    
	public abstract ICharacterPickup ContainedItem { get; }
	public abstract ICharacterPickup PickUpItem();

	public Vector3 Position{
		get{
			return transform.position;
		}
	}
}
