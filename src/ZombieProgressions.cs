/*
 * A ScriptableObject asset holding three tables of progression definitions for regular, night and
 * final waves. Each entry pairs a required threat iteration with a set of weighted zombie spawns.
 * It only stores data and exposes each table through a get/set property.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WaveProgression", menuName = "Zombies/Progressions", order = 1)]
public class ZombieProgressions : ScriptableObject
{
    /// <summary>
    /// Serializable so Unity saves and shows these entries inside the arrays.
    /// </summary>
    [System.Serializable]
    public struct ZombieProgressionDefinition
    {
        public int RequiredThreatIteration;
        public ZombieSpawn[] WeightedZombies;
    }

    [SerializeField] private ZombieProgressionDefinition[] progressionDefinition;
    [SerializeField] private ZombieProgressionDefinition[] nightProgressionDefinition;
    [SerializeField] private ZombieProgressionDefinition[] finalWaveProgressionDefinition;

    public ZombieProgressionDefinition[] ProgressionDefinition
    {
        get { return progressionDefinition; }
        set { progressionDefinition = value; }
    }

    public ZombieProgressionDefinition[] NightProgressionDefinition
    {
        get { return nightProgressionDefinition; }
        set { nightProgressionDefinition = value; }
    }

    public ZombieProgressionDefinition[] FinalWaveProgressionDefinition
    {
        get { return finalWaveProgressionDefinition; }
        set { finalWaveProgressionDefinition = value; }
    }
}
