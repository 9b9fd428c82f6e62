/*
 * Hidden lootable house sealed by boards that break after neededHits hits. Setup adds a collider
 * sized to the parent rect, finds the door, places the door boards on it and links the sort order
 * of the blocking boards to the door sprite. It also prepares the inactive lootable house. Each
 * DealDamage knocks off one board. The final hit plays the found sound, raises
 * onCompletelyDamaged, activates the shines and waits for the house's Looted event to raise
 * SecretLooted once.
 */
using System;
using System.Linq;
using DG.Tweening;
using MapGeneration;
using Evrivik;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class SecretLootable : MonoBehaviour, IDamagable {
	[SerializeField]
	private int neededHits;
	private int currentHits;

	[SerializeField]
	private GameObject doorBoards;
	[SerializeField]
	private GameObject[] blockingboards;
	[SerializeField]
	private GameObject lootableHouse;
	[SerializeField]
	private Transform door;
	[SerializeField]
	private VariableSound impactSound;
	[SerializeField]
	private VariableSound secretFound;
	public UnityEvent onCompletelyDamaged;

	#region IDamagable
	public bool IsCompletelyDamaged => currentHits >= neededHits;
	/// <summary>
	/// Rises with the hits taken: with neededHits 3, two hits give 0.67.
	/// </summary>
	public float RemainingLifePercentage => (float)currentHits / neededHits;
	public Vector3 Position => transform.position;
	public event Action<IDamagable, Damage> ReceivedDamage;
	#endregion

	public event Action SecretLooted;
	public event Action<IDamagable, Damage> BeforeDamage;


	private LootShine[] shines;
	private LootableHouse lootable;
	CompositePrefab composite;

	public void Setup() {
		var collider = gameObject.AddComponent<BoxCollider2D>();
		var parentRectTransform = transform.parent.GetComponent<RectTransform>();
		var parentRect = parentRectTransform.rect;
		collider.size = parentRect.size;
		collider.edgeRadius = .005f;
		// The door is taken from an existing LootableHouseDoorTarget if one exists, otherwise from
		// the first child transform whose name contains "door".
		if(door == null) {
			var existingHouseTarget = transform.parent.GetComponentInChildren<LootableHouseDoorTarget>();
			if(existingHouseTarget == null) {
				door = transform.parent
				                 .GetComponentsInChildren<Transform>()
				                 .FirstOrDefault(t => t.gameObject.name.Contains("door"));
			}

			else {
				door = existingHouseTarget.transform;
			}
		}

		doorBoards.transform.position = door.position;
		door.gameObject.AddComponent<LootableHouseDoorTarget>();
		{
			foreach(var blockingboard in blockingboards) {
				var sortOrder = blockingboard.GetComponent<PerspectiveSortOrder>();
				sortOrder.LinkTo    = door.GetComponentInChildren<SpriteRenderer>();
				sortOrder.LinkToAdd = 1;
			}
		}


		setupLootableHouse();

		// DealDamage subscribes to lootable on the final hit, with or without a CompositePrefab
		// parent; only the shines need one.
		lootableHouse.TryGetComponent(out lootable);
		composite = GetComponentInParent<CompositePrefab>();
		if (composite != null) {
			shines = composite.GetComponentsInChildren<LootShine>();
			foreach(var shine in shines) {
				shine.dontDestroy = true;
			}
		}
	}

	/// <summary>
	/// The house is moved beside this object and activated only while SetupHouse runs, then kept
	/// hidden until the secret is found.
	/// </summary>
	private void setupLootableHouse() {
		lootableHouse.transform.parent = transform.parent;
		var house                      = lootableHouse.GetComponent<LootableHouse>();
		house.UseHouseFeedback = false;
		lootableHouse.SetActive(true);
		house.SetupHouse();
		lootableHouse.SetActive(false);
	}

	
	public void DealDamage(Damage damage) {
		// Hits after completion are ignored, so currentHits never exceeds neededHits and the
		// Looted subscription happens once.
		if(IsCompletelyDamaged) return;
		BeforeDamage?.Invoke(this, damage);
		currentHits++;
		showDamage();
		if(IsCompletelyDamaged == false)
			return;
		GameObjectSingleton<SoundSpawner>.Instance.PlaySound(secretFound, transform.position);
		onCompletelyDamaged.Invoke();
		lootable.Looted += secretHouseLoot;
		if(shines == null || shines.Length == 0)
			return;
		foreach(var shine in shines) {
			shine.gameObject.SetActive(true);
			shine.AssignLootable(lootable);
		}
	}

	private void secretHouseLoot(ProgressLootable obj) {
		// Unsubscribing first lets SecretLooted fire only once, even if the house is looted again.
		lootable.Looted -= secretHouseLoot;
		SecretLooted?.Invoke();
	}

	private void showDamage() {
		// The board index is hits minus one, so the first hit removes board 0. blockingboards must
		// hold at least neededHits entries. Each board jumps to a random point within 2 units and
		// then fades out over 1 s.
		if(blockingboards[currentHits - 1] == null)
			return;
		var pos = transform.position;
		var board = blockingboards[currentHits - 1];
		GameObjectSingleton<SoundSpawner>.Instance.PlaySound(impactSound, pos);
		board.transform.DOJump((Vector3)((Vector2)pos + UnityEngine.Random.insideUnitCircle * 2), 2, 2,
		                       .33f)
		     .OnComplete(() => board.GetComponent<SpriteRenderer>().DOFade(0, 1));
	}
}
