/*
 * Records, for each day of a run, what the player gained during the mission chosen that day. When
 * a mission is selected, it remembers the mission and the current day, and snapshots the item,
 * power and weapon inventories. When the mission finishes, or the game ends with a mission still
 * tracked, it diffs the inventories against that snapshot. It then passes the new entries, the
 * resource totals and the character roster to DayTrackingPersistency under the remembered day. The
 * snapshot is refreshed after every save and at each wave preparation, so each diff covers a
 * single mission.
 */
using System.Linq;
using RandomNumberGeneration;
using UnityEngine;

public class DayTracker : MonoBehaviour
{
#region Fields

	private RAGameManager gameManager;
	[SerializeField]
	private Inventory itemInventory;
	/// <summary>
	/// Inventory snapshots filled by ResetItemLists; anything in an inventory that is not in its
	/// snapshot counts as gained during the tracked mission.
	/// </summary>
	private BaseItemDefinition[] oldBaseItems = new BaseItemDefinition[0];
	private SpecialPowerDefinition[] oldPowers = new SpecialPowerDefinition[0];
	private InventoryWeapon[] oldWeapons = new InventoryWeapon[0];
	[SerializeField]
	private MissionSelectionManager missionManager;
	[SerializeField]
	private Inventory powerInventory;
	[SerializeField]
	private DayTrackingPersistency trackingPersistency;
	[SerializeField]
	private Inventory weaponInventory;
	[SerializeField]
	private WeaponTypeSpecification[] weaponsToIgnore;

#endregion

#region Properties, indexers and events

	/// <summary>
	/// A day is the game manager's current wave number.
	/// </summary>
	private int CurrentDay
	{
		get
		{
			return gameManager.WaveInfo.WaveNumber;
		}
	}

#endregion

#region Public and internal methods

	private int currentTrackedDay;
	private IMission currentTrackedMission;

	private void Awake()
	{
		gameManager = RAGameManager.FindInstance();
		gameManager.BeginPrepareWave += OnBeginPrepareWave;
		gameManager.OnMissionSelected += OnMissionSelected;
		gameManager.MissionFinished += SaveCurrentState;
		gameManager.BeginGameFinished += OnGameFinished;
	}

	private void OnDestroy()
	{
		// Skips unsubscribing when no game manager is held, so teardown does not throw.
		if (gameManager == null)
		{
			return;
		}

		gameManager.BeginPrepareWave -= OnBeginPrepareWave;
		gameManager.OnMissionSelected -= OnMissionSelected;
		gameManager.MissionFinished -= SaveCurrentState;
		gameManager.BeginGameFinished -= OnGameFinished;
	}

	private void SaveCurrentState()
	{
		// Nothing is recorded when no mission was selected since the last save, but the snapshot
		// below is still refreshed.
		if(currentTrackedMission != null)
		{
			saveCachedDay();
			// Results are filed under the day the mission was selected on, the same day as its
			// mission.
			var adjustedDay = currentTrackedDay;

			//Save base items
			var baseItemsAddedOnRun = itemInventory.EquipablesInInventory
				.OfType<BaseItemDefinition>()
				.Except(oldBaseItems)
				.ToArray();
			// Except returns distinct elements not equal to any snapshot element, so duplicates of
			// a new item collapse to one entry.
			trackingPersistency.AddItemsForDay(adjustedDay, baseItemsAddedOnRun);

			//Save powers
			var powerAddedOnRun = powerInventory.EquipablesInInventory
				.OfType<SpecialPowerDefinition>()
				.Except(oldPowers)
				.ToArray();
			trackingPersistency.AddPowerForDay(adjustedDay, powerAddedOnRun);

			//Save weapons
			var weaponsAddedOnRun = weaponInventory.EquipablesInInventory
				.OfType<InventoryWeapon>()
				.Where(w => !weaponsToIgnore.Contains(w.BuildInformation.WeaponType))
				.Except(oldWeapons)
				.ToArray();
			// Weapons of an ignored type are removed before the diff, so they never reach the
			// per-day record.
			trackingPersistency.AddWeaponForDay(adjustedDay, weaponsAddedOnRun);

			//Save resource balancing
			trackingPersistency.AddPartsForDay(adjustedDay, GameBalance.Instance.PartsBalance.Amount + GameBalance.Instance.TemporaryBalance.Parts);
			// Each resource is stored as its balance plus the pending temporary balance; for
			// example, 40 parts held and 5 temporary parts are stored as 45.
			trackingPersistency.AddFoodForDay(adjustedDay, GameBalance.Instance.FoodBalance.Amount + GameBalance.Instance.TemporaryBalance.Food);
			trackingPersistency.AddToolsForDay(adjustedDay, GameBalance.Instance.ToolBalance.Amount + GameBalance.Instance.TemporaryBalance.Tools);

			//Save characters
			trackingPersistency.AddCharactersForDay(adjustedDay, RunStateFactory.Instance.Characters);
		}

		// Re-snapshotting makes the next diff start from the current inventory, and clearing the
		// mission stops a later game-finished event from saving the same mission twice.
		ResetItemLists();
		currentTrackedMission = null;
	}

	private void OnGameFinished(bool win)
	{
		// A mission-finished event has already saved and cleared the mission, so this only records
		// a mission that is still open when the game ends.
		if (currentTrackedMission == null)
		{
			return;
		}
		SaveCurrentState();
	}

	private void OnMissionSelected()
	{
		currentTrackedMission = missionManager.SelectedMission;
		// The snapshot is taken at selection, so only gains made after choosing the mission are
		// counted.
		currentTrackedDay = CurrentDay;
		ResetItemLists();
	}

	/// <summary>
	/// Records the tracked mission for the tracked day, so it needs currentTrackedMission to be
	/// set; SaveCurrentState checks this first.
	/// </summary>
	private void saveCachedDay()
	{
		trackingPersistency.AddForcedMissionForDay(
			currentTrackedDay,
			currentTrackedMission
		);
	}

	private void ResetItemLists()
	{
		//Save base items
		oldBaseItems = itemInventory.EquipablesInInventory.OfType<BaseItemDefinition>().ToArray();

		//Save powers
		oldPowers = powerInventory.EquipablesInInventory.OfType<SpecialPowerDefinition>().ToArray();

		//Save weapons
		oldWeapons = weaponInventory.EquipablesInInventory.OfType<InventoryWeapon>().ToArray();
	}

	private void OnBeginPrepareWave(int waveNumber)
	{
		ResetItemLists();
	}


#endregion
}
