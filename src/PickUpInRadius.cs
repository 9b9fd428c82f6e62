/*
 * Pulls nearby loot toward its character and hands it over on arrival. Every pickUpRate seconds
 * the candidate list is rebuilt from colliders within radius. Each frame, every candidate the
 * character may drag either moves closer or, once inside lootActionRadius, is delivered to the
 * character.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickUpInRadius : MonoBehaviour
{
	float lastCheck;

	[SerializeField]
	float lootActionRadius = 0;
	
	[SerializeField]
	LayerMask mask = default;
	[SerializeField]
	float moveSpeed = 0;

	CharacterBehaviour myCharacter;
	Transform myTransform;
	[SerializeField]
	float pickUpRate;

	readonly List<IDraggableLoot> pickups = new List<IDraggableLoot>();

	[SerializeField]
	float radius = 0;

	ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

	void Start()
	{
		TryGetComponent(out myCharacter);
		myTransform = transform;
		contactFilter2D.SetLayerMask(mask);
	}

	/// <summary>
	/// Shared by every instance; it is only read right after the overlap query fills it.
	/// </summary>
	static readonly List<Collider2D> allocCache = new List<Collider2D>(20);
	
	void Update()
	{

		if (lastCheck + pickUpRate <= Time.time) {
			findPickups();
			lastCheck = Time.time;
		}

		if (pickups == null) {
			return;
		}

		var startPosition = myTransform.position;
		foreach (var draggableLoot in pickups) {
			if (draggableLoot == null || draggableLoot.Equals(null) || !draggableLoot.IsDraggableBy(myCharacter)) {
				continue;
			}

			var lootTransform = (draggableLoot as MonoBehaviour).transform;
			var endpos = lootTransform.position;

			var distance = Vector2.Distance(endpos, startPosition);
			if (distance <= lootActionRadius) {
				draggableLoot.DraggedToCharacter(myCharacter);
			}
			else {
				var direction = (endpos - startPosition).normalized;
				// direction points from the character to the loot, so subtracting it pulls the
				// loot in, faster when close: with moveSpeed 2 and radius 4, loot 2 units away
				// moves 4 units per second, and loot 4 units away moves 2.
				lootTransform.position -= moveSpeed * (Time.deltaTime * radius) / distance * direction;
			}
		}
	}

	void findPickups()
	{
		var count = Physics2D.OverlapCircle(myTransform.position, radius, contactFilter2D, allocCache);
		pickups.Clear();

		for (int i = 0; i < count; i++) {
			var draggableObj = allocCache[i];
			// Only the first draggable component under the collider is considered, and loot
			// blocked for survivors is left out.
			var draggable = draggableObj.gameObject.GetComponentsInChildren<IDraggableLoot>();
			
			if (draggable.Length == 0) {
				continue;
			}

			var draggableFromList = draggable[0];
			var survivorBlock = draggableFromList as ISurvivorLootBlock;
			if (survivorBlock == null || !survivorBlock.IsBlockedForSurvivors)
				pickups.Add(draggableFromList);

		}
	}
}
