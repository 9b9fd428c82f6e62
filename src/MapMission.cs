/*
 * MapMission is a generated map mission holding map settings, an optional modifier event, an
 * optional adjuster and the tiles the map must include. On start, it applies the event and the
 * adjuster before starting the next wave.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMission : IMission, IMapMission, INeedsOpenGateMission, IMapEventSpecifier,IFirstTileRequirementProvider {
	public MapMission(string nameKey, MissionMapSettings mapSettings, Sprite picture, AbstractGameEvent abstractEvent, string id, AbstractMissionAdjuster beforeStartAdjuster, FirstPassTile tileToInject)
	{
		this.nameKey = nameKey;
		PickedModifierEvent = abstractEvent;
		MapSettings = mapSettings;
		Picture = picture;
		MissionId = id;
		MissionAdjuster = beforeStartAdjuster;
		// The list always exists and is empty when no tile is injected, so readers need no null
		// check.
		RequiredTiles = new List<FirstPassTile>();
		if(tileToInject!=null)
			RequiredTiles.Add(tileToInject);
	}
	public AbstractMissionAdjuster MissionAdjuster { get; }

	/// <summary>
	/// This is settable so the selection manager can swap in the rocket part event after
	/// generation.
	/// </summary>
	public AbstractGameEvent PickedModifierEvent { get; set; }
	public MissionMapSettings MapSettings { get; set; }

	private readonly string nameKey;
	public string NameKey => nameKey;
	public string Name => Loca.Get(NameKey);
	public string Description => string.Empty;
	public Sprite Picture { get; }
	public string MissionId { get; set; }

	/// <summary>
	/// The event is registered and the adjuster runs before StartNextWave, so both take effect for
	/// the wave being started.
	/// </summary>
	public void StartMission() {
		if(PickedModifierEvent != null)
			GameObjectSingleton<GameEventManager>.Instance.AddEvent(PickedModifierEvent);
		if (MissionAdjuster != null)
		{
			MissionAdjuster.Adjust();
		}
		RAGameManager.FindInstance().StartNextWave();
	}

	public List<FirstPassTile> RequiredTiles { get; }
}
