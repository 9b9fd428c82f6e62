/*
 * Keeps at most one pet object near the survivor truck while IsActive is true, and moves or hides
 * it as the truck and final wave raise events. Setting IsActive to true spawns the prefab with an
 * optional sound when no pet exists. Setting it to false plays the despawn sound and destroys the
 * pet. Awake subscribes the handlers and OnDestroy removes them. Each handler returns early while
 * inactive.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class CompagnonPetSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject petPrefab;
	private bool _isActive;
	private FinalWaveController finalWaveController;
	private SurvivorTruck survivorTruck => GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
	private GameObject instance;
	[SerializeField]
	private VariableSound spawnSound;
	[SerializeField]
	private VariableSound despawnSound;
	public bool IsActive
	{
		get { return _isActive; }
		set
		{
			_isActive = value;

			if (_isActive)
			{
				if (instance == null)
				{
					// insideUnitCircle scaled by 3 gives an XY offset up to 3 units; the cast sets
					// z to 0, so a truck at (10,5,0) spawns the pet within (7..13, 2..8, 0).
					Vector3 position = survivorTruck.transform.position + (Vector3)(Random.insideUnitCircle * 3);
					if (spawnSound != null)
					{
						GameObjectSingleton<SoundSpawner>.Instance.PlaySound(spawnSound, position, 1f);
					}
					instance = Instantiate(petPrefab, position, Quaternion.identity);
				}
			}
			else
			{
				if (instance != null)
				{
					if (despawnSound != null)
					{
						GameObjectSingleton<SoundSpawner>.Instance.PlaySound(despawnSound, instance.transform.position, 1f);
					}
					Destroy(instance);
					// Clearing the reference matters because the setter's null check decides
					// whether a later activation spawns a new pet.
					instance = null;
				}
			}
		}
	}
	private void Awake()
	{
		// The controller is cached so OnDestroy can unsubscribe from it, while the truck is looked
		// up again on each access.
		finalWaveController = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FinalWaveController>();
		finalWaveController.OnEventStarted += OnFinalWaveEventStarted;
		survivorTruck.OnStartedUnloadingCharacters += OnStartedUnloading;
		survivorTruck.OnLeavingBase += OnLeavingBase;
		survivorTruck.OnLeavingMap += OnLeavingMap;
	}

	private void OnFinalWaveEventStarted(AbstractFactoryEventRoom room)
	{
		if (IsActive == false)
			return;
		// wait for survivors to be teleported elsewhere
		DOVirtual.DelayedCall(0.1f, () =>
		{
			var aliveSurvivor = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.FirstOrDefault();
			// With no surviving team member the pet stays where it was.
			if (aliveSurvivor != null)
			{
				instance.transform.position = aliveSurvivor.Position;
			}
		}, true);
	}

	private void OnDestroy()
	{
		if (survivorTruck != null)
		{
			survivorTruck.OnStartedUnloadingCharacters -= OnStartedUnloading;
			survivorTruck.OnLeavingBase -= OnLeavingBase;
			survivorTruck.OnLeavingMap -= OnLeavingMap;
		}
		if (finalWaveController != null)
		{
			finalWaveController.OnEventStarted -= OnFinalWaveEventStarted;
		}
	}

	private void OnStartedUnloading()
	{
		if (IsActive == false) return;
		instance.SetActive(true);
		// Jumps to a point within 1 unit of the truck with height 0.5, one bounce, over 0.5
		// seconds, stepped in the fixed update.
		instance.transform.DOJump(survivorTruck.transform.position + (Vector3)Random.insideUnitCircle, 0.5f, 1, 0.5f).SetEase(Ease.InExpo).SetUpdate(UpdateType.Fixed);
	}
	
	private void OnLeavingMap()
	{
		if (IsActive == false) return;
		// The pet is only hidden, not destroyed, so OnStartedUnloading can show it again.
		instance.SetActive(false);
	}

	private void OnLeavingBase()
	{
		if (IsActive == false) return;
		instance.SetActive(false);
	}
}
