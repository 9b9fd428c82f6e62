/*
 * Mission contract: name key, name, description, picture, a settable id and StartMission.
 */
using UnityEngine;

public interface IMission
{
	string NameKey { get; }

	string Name { get; }

	string Description { get; }

	Sprite Picture { get; }

	string MissionId { get; set; }

	void StartMission();
}
