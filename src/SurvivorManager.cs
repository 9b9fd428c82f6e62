/*
 * Keeps the scene's survivor objects in line with the run's characters. SpawnSurvivors runs on
 * each wave preparation and whenever it is called. It instantiates a survivor for every living run
 * character not yet in a loaded scene, rebuilds the alive team from all scene survivors, places
 * each at a random spawn point and watches its damage. Survivors leave the team once completely
 * damaged, and listeners hear about each new survivor and each finished spawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SurvivorManager : GameObjectSingleton<SurvivorManager>
{
	[SerializeField]
	GameObject characterPrefab;

    [SerializeField]
    Transform[] spawnpoints;

    RAGameManager raGameManager;
	public CharacterBehaviour[] AliveSurvivorsInTeam { get; set; } = new CharacterBehaviour[]{};
	
	public int MaximumSurvivors = 9;

	public event Action<CharacterBehaviour> SurvivorAdded;

	public event Action<IEnumerable<CharacterBehaviour>> FinishedSpawning; 
	
	protected override bool dontDestroyOnLoad => false;

    void Start ()
	{
		raGameManager = RAGameManager.FindInstance();
		if (raGameManager) {
			raGameManager.BeginPrepareWave += InstanceOnWaveStarted;
		}
	}

    void OnDestroy()
	{
		if (raGameManager != null) {
			raGameManager.BeginPrepareWave -= InstanceOnWaveStarted;
		}
	}

	public CharacterBehaviour BehaviourForCharacter(Character c) {
		return AliveSurvivorsInTeam.FirstOrDefault(s => s.Character == c);
	}
	
    void InstanceOnWaveStarted(int i)
    {
        SpawnSurvivors();
    }

	public CharacterBehaviour SpawnSpecificSurvivorAtPosition(Character character, Vector3 position)
	{
		var characterB = spawnCharacter(character);
		characterB.transform.position = position;
		characterB.ReceivedDamage += OnCharReceivedDamage;

		var myChars = AliveSurvivorsInTeam.ToList();
		myChars.Add(characterB);
		AliveSurvivorsInTeam = myChars.ToArray();
		
		SurvivorAdded?.Invoke(characterB);
		FinishedSpawning?.Invoke(AliveSurvivorsInTeam);
		return characterB;
	}

    public void SpawnSurvivors()
    {
	    var validCharacters = RunStateFactory.Instance.Characters.Where(c => !c.Stats.IsDead).ToArray();
	    // FindObjectsOfTypeAll also returns inactive objects and assets, so only those in a loaded
	    // scene count as already present.
	    var instances = Resources.FindObjectsOfTypeAll<CharacterBehaviour>().Where(c => c.gameObject.scene.isLoaded).ToArray();
	    
	    var alreadyInScene = new List<CharacterBehaviour>(instances);

	    foreach (var character in validCharacters) {
		    var isAlreadyInScene = instances.Any(c => c.Character == character);
		    if (isAlreadyInScene) {
			    continue;
		    }
		    var charInstance = spawnCharacter(character);

		    alreadyInScene.Add(charInstance);

		    SurvivorAdded?.Invoke(charInstance);
	    }

	    // The team is every survivor already in a scene plus the new ones, not only those matching
	    // living characters.
	    AliveSurvivorsInTeam = alreadyInScene.ToArray();
	    
	    foreach (var characterBehaviour in AliveSurvivorsInTeam)
	    {
		    positionCharacter(characterBehaviour.gameObject);
		    characterBehaviour.ReceivedDamage += OnCharReceivedDamage;
	    }

	    FinishedSpawning?.Invoke(AliveSurvivorsInTeam);
    }

    CharacterBehaviour spawnCharacter(Character character)
    {
	    var tempCharacter = Instantiate(characterPrefab);
	    positionCharacter(tempCharacter);
	    tempCharacter.TryGetComponent<CharacterBehaviour>(out var characterBehaviour);
	    characterBehaviour.AssignCharacter(character);
	    return characterBehaviour;
    }

    void OnCharReceivedDamage(IDamagable character, Damage damage)
    {
	    if(!character.IsCompletelyDamaged) {
		    return;
	    }

	    character.ReceivedDamage -= OnCharReceivedDamage;
	    var survivors = new List<CharacterBehaviour>(AliveSurvivorsInTeam);
	    
	    survivors.Remove(character as CharacterBehaviour);
	    // The team array is replaced rather than edited, so arrays handed out earlier keep their
	    // old contents.
	    AliveSurvivorsInTeam = survivors.ToArray();
    }

	void positionCharacter(GameObject tempCharacter)
    {
	    // Uses Unity's global random rather than the run's generator, so spawn positions are not
	    // tied to the run seed.
	    var spawnPoint = spawnpoints[UnityEngine.Random.Range(0, spawnpoints.Length)];
        tempCharacter.transform.SetPositionAndRotation(spawnPoint.position, Quaternion.identity);
    }
}
