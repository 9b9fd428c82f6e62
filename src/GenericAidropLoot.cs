/*
 * When the GenericAirdrop on the same object reports that its drop has finished, spawns each drop
 * list's result within radius 2 of the crate's position. The seed is the run seed plus the wave
 * number, so the same run and wave give the same loot.
 */
using RandomNumberGeneration;
using UnityEngine;

public class GenericAidropLoot : MonoBehaviour
{
	private GenericAirdrop airdrop;
	[SerializeField] private GenericDropList[] dropLists;
	private Vector3 dropPosition;
    
	void Start()
	{
		airdrop = GetComponent<GenericAirdrop>();
		airdrop.DropFinished += DropLoot;
	}

	private void OnDestroy()
	{
		if(!ReferenceEquals(airdrop, null)) airdrop.DropFinished -= DropLoot;
	}

	private void DropLoot()
	{
		dropPosition = transform.position;
		
		var randomizer = new RandomNumberGeneration.Random(RunStateFactory.Instance.RandomGeneratorForRun.Seed +RAGameManager.FindInstance().WaveInfo.WaveNumber);
		foreach (var dropList in dropLists)
		{
			SpawnPrefabsInRadius.SpawnMultiplePrefabs(dropPosition, dropList.DrawResult(randomizer), 2f, false);
		}
	}
}
