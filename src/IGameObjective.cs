/*
 * Objective contract: description, id, active flag, completion, progress event, Start, Cleanup and
 * InjectCompleted.
 */
using System;

public interface IGameObjective
{
	string Description { get; }

	string ID { get; }

	bool Active { get; set; }

	bool Completed { get; }

	float Progress { get; }

	event Action<float> ProgressChanged;

	void Start();

	void Cleanup();

	void InjectCompleted();
}
