/*
 * The manager builds the list of missions offered for a wave and tracks which one is chosen.
 * AvailableMissionsForWave seeds a random from the run seed plus the wave number. It fills the
 * mission slots from tutorial, event or regular and default generators, and may turn one map
 * mission into a rocket-part mission. It then appends a rocket or final-wave mission. The
 * resulting array is kept so that setting SelectedMission can record its index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = RandomNumberGeneration.Random;

public class MissionSelectionManager : ScriptableObject {
	private IMission[] _generatedMissions;
	private IMission _selectedMission;

	[SerializeField]
	private int numberOfMissions = 3;

	[SerializeField]
	private int numberOfTutorialMissions = 2;

	[SerializeField]
	private MapMissionGenerator[] defaultMissionGenerators;

	/// <summary>
	/// This is added to numberOfMissions outside the tutorial, and the NumberOfMissions setter
	/// changes only the base count.
	/// </summary>
	public int AdditionalMissionNumber = 0;

	[SerializeField]
	private GenericEventMissionGenerator[] eventMissionGenerators;

	[SerializeField]
	private FinalWaveMissionGenerator finalMissionGenerator;

	[SerializeField]
	private RocketMissionGenerator rocketMissionGenerator;

	[SerializeField]
	private MapPieceManager mapPieceManager;

	[SerializeField]
	private RocketManager rocketManager;

	[SerializeField]
	private MapMissionGenerator[] regularMissionGenerators;

	[SerializeField]
	private MapMissionGenerator[] firstTutorialMissionGenerators;

	[SerializeField]
	private MapMissionGenerator[] secondTutorialMissionGenerators;

	public MapMissionGenerator[] RegularMissionGenerators => regularMissionGenerators;

	public GenericEventMissionGenerator[] EventMissionGenerators => eventMissionGenerators;

	public FinalWaveMissionGenerator FinalMissionGenerator => finalMissionGenerator;

	/// <summary>
	/// A new list is built on each read from the event, regular, default and final generators. The
	/// rocket and tutorial generators are not included.
	/// </summary>
	public List<IMissionGenerator> GetAllGenerators {
		get {
			var allGenerators = new List<IMissionGenerator>(EventMissionGenerators);
			allGenerators.AddRange(RegularMissionGenerators);
			allGenerators.AddRange(DefaultMissionGenerators);
			allGenerators.Add(FinalMissionGenerator);
			return allGenerators;
		}
	}

	public int NumberOfMissions {
		get {
			// In the tutorial, the tutorial count applies and AdditionalMissionNumber is ignored.
			return GameObjectSingleton<TutorialManager>.Instance.Active ? numberOfTutorialMissions : numberOfMissions + AdditionalMissionNumber;
		}
		set => numberOfMissions = value;
	}

	public IMission SelectedMission {
		get => _selectedMission;
		set {
			_selectedMission = value;
			// This needs AvailableMissionsForWave to have run, because the index is looked up in
			// its stored array. Null, or a mission not in that array, gives -1.
			SelectedMissionIndex = value != null ? System.Array.IndexOf(_generatedMissions, _selectedMission) : -1;
		}
	}

	public int SelectedMissionIndex { get; private set; }

	public MapMissionGenerator[] DefaultMissionGenerators => defaultMissionGenerators;

	public IMission[] AvailableMissionsForWave(int waveNum) {
		var missions = new List<IMission>();
		var usedMissionGenerators = new List<IMissionGenerator>();
		// Seeding with the run seed plus the wave number makes regenerating a wave in the same run
		// repeat its list.
		var random = new Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed + waveNum);
		var fwc = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<FinalWaveController>();
		ExtraMissionManager extraMissionManager = FindObjectOfType<ExtraMissionManager>();

		var progressToFinalWave = fwc.ProgressToFinalWave(waveNum);
		var missionCount = NumberOfMissions;
		// The wave number is passed to generators as the day checked against DayAvailableFrom.
		int missionNumber = waveNum;
		bool usesEvents = !GameObjectSingleton<TutorialManager>.Instance.Active && RunStateFactory.Instance.HasEventChoice;
		for (var i = 0; i < missionCount; i++) {
			// Outside event runs, the first slot goes to the regular generator matching the
			// current extra mission id, called with day 15. If no such generator exists or it
			// yields nothing, the slot falls through to normal selection.
			if(i == 0 && extraMissionManager.CurrentExtraMissionId != string.Empty &&!usesEvents)
			{
				MapMissionGenerator extraMission = RegularMissionGenerators
					.FirstOrDefault(t => t.MissionId == extraMissionManager.CurrentExtraMissionId);

				if (extraMission != null)
				{
					var extraGeneratedMission = extraMission.GenerateMission(random, 15, progressToFinalWave, missions.ToArray());
					if (extraGeneratedMission !=null)
					{
						missions.Add(extraGeneratedMission);
						continue;
					}
				}
			}
			var missionTypesForDay = getMissionTypesForDay(usedMissionGenerators, usesEvents);
			var numberOfMissionTypes = missionTypesForDay.Count;
			// With no generator left, the slot is skipped, so fewer than missionCount missions can
			// come back.
			if (numberOfMissionTypes == 0) continue;
			var missionGenerator = missionTypesForDay[random.Next(0, numberOfMissionTypes)];
			// The generator is marked as used before generating, so a rejected regular or event
			// generator is not picked again for the retry. Default generators are re-added each
			// time and can repeat.
			usedMissionGenerators.Add(missionGenerator);
			var mission = missionGenerator.GenerateMission(random, missionNumber, progressToFinalWave,
				missions.ToArray());
			bool retry = true;
			// A mission is kept only if it is non-null and, when lockable, activatable. Otherwise
			// i is decremented so the same slot is filled again.
			if (mission != null
				&& (mission as ILockableMission == null || (mission as ILockableMission).Activatable))
			{
				missions.Add(mission);
				retry = false;
			}

			if (retry)
			{
				i--;
			}
		}

		// While the rocket is being built, the missions are shuffled and the first map mission
		// becomes a BIG, INSANE, EXTRAORDINARY map carrying the rocket part event. Its seed and
		// rare flag are kept, and its grid is recomputed for the new size.
		if (rocketManager.IsBuilding)
		{
			foreach (var mission in missions.OrderBy(t=>random.Next(0f, 1f)))
			{ 

				if (mission is MapMission mapMission)
				{
					var size = MapSize.BIG;
					mapMission.PickedModifierEvent = rocketManager.RocketPartEvent;
					
					mapMission.MapSettings = new MissionMapSettings
					{
						isRare = mapMission.MapSettings.isRare,
						lootNiveu = MapLootNiveu.EXTRAORDINARY,
						seed = mapMission.MapSettings.seed,
						size = size,
						sizeVector = MapMissionGenerator.RandomMapVector(size, mapMission.MapSettings.seed),
						threatLevel = MapThreatLevel.INSANE
					};
					break;
				}			
			}

		}

		// Rocket and final-wave missions are extra entries beyond missionCount. Event runs get
		// neither, and a ready rocket takes precedence over the final wave.
		bool offerFinalWave = mapPieceManager.HasEnoughPieces && !usesEvents;

		if (rocketManager.IsReady && !usesEvents) {
			var finalMission = rocketMissionGenerator.GenerateMission(random, missionNumber, progressToFinalWave,
				missions.ToArray());
			missions.Add(finalMission);
		} else if (offerFinalWave) {
			var finalMission = finalMissionGenerator.GenerateMission(random, missionNumber, progressToFinalWave,
				missions.ToArray());
			missions.Add(finalMission);
		}

		// The array is stored for the SelectedMission setter's index lookup.
		_generatedMissions = missions.ToArray();
		return _generatedMissions;
	}

	private List<IMissionGenerator> getMissionTypesForDay(List<IMissionGenerator> usedMissionGenerators, bool useEvent) {
		var missionGenerators = new List<IMissionGenerator>();
		var myTutorialManager = GameObjectSingleton<TutorialManager>.Instance;
		// Tutorial states Initial and FirstMap use only the first tutorial generators, and
		// SecondBase and SecondMap only the second. Other tutorial states fall through to the
		// normal choice.
		if (myTutorialManager.Active)
		{
			//doesn't need to be checked for every generator
			if(myTutorialManager.currentState == TutorialState.Initial || myTutorialManager.currentState == TutorialState.FirstMap)
			{
				missionGenerators.AddRange(firstTutorialMissionGenerators);
				return missionGenerators;
			}

			if (myTutorialManager.currentState == TutorialState.SecondBase || myTutorialManager.currentState == TutorialState.SecondMap)
			{
				missionGenerators.AddRange(secondTutorialMissionGenerators);
				return missionGenerators;
			}
		}

		if (useEvent) {
			missionGenerators.AddRange(FetchEventMissionGenerators(usedMissionGenerators));
		} else {
			// Regular generators are used at most once per wave, while default generators are
			// always appended.
			var regularMissionGenerators = RegularMissionGenerators.Except(usedMissionGenerators).ToList();
			regularMissionGenerators.AddRange(DefaultMissionGenerators);
			missionGenerators.AddRange(regularMissionGenerators);
		}
		
		return missionGenerators;
	}

	private IEnumerable<IMissionGenerator> FetchEventMissionGenerators(IEnumerable<IMissionGenerator> usedMissionGenerators) {

		// The tier depends on map pieces held: 1 gives tier 1, 2 or 3 give tier 2, and any other
		// count, including 0, gives tier 3.
		var tier = mapPieceManager.CurrentPieces switch {
			1 => 1,
			2 or 3 => 2,
			_ => 3
		};

		// Only unused event generators of that tier that report themselves available are offered.
		return eventMissionGenerators.Except(usedMissionGenerators).OfType<GenericEventMissionGenerator>()
			.Where(t => t.Tier == tier && t.IsAvailable);
	}
}
