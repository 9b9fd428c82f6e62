/*
 * A per-scene singleton, not kept across scene loads, holding a zombie threat level that rises
 * after each survivor truck return. The rise depends on the wave number and on whether the
 * selected map mission is rare. It also maps wave numbers and threat levels to threshold values.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ZombieThreatManager : GameObjectSingleton<ZombieThreatManager>
{
    #region Overrides

    protected override bool dontDestroyOnLoad => false;

    #endregion

    #region privates

    private RAGameManager gameManager;

    private int zombieThreatIntervall = 5;

    private int zombieThreatLevel;
    private int zombieThreatValueIncrease = 5;
    private SurvivorTruckDispatcher truckDispatcher;

    #endregion

    #region Public Vars

    private static readonly int zombieThreaIntervallForIteration = 5;

    #endregion

    #region public properties

    public int ZombieThreatLevel
    {
        get => zombieThreatLevel;
        set
        {
            // Negative values clamp to zero; the event fires on every set, changed or not.
            zombieThreatLevel = Mathf.Clamp(value, 0, int.MaxValue);
            ThreatLevelChanged?.Invoke(zombieThreatLevel);
        }
    }

    public int ZombieThreatIntervall
    {
        get => zombieThreatIntervall;
        set => zombieThreatIntervall = value;
    }

    public int ZombieThreatValueIncrease
    {
        get => zombieThreatValueIncrease;
        set => zombieThreatValueIncrease = value;
    }

    #endregion

    #region Events

    public event System.Action<int> ThreatLevelChanged;

    #endregion

    #region UnityCalls

    private void Start()
    {
        gameManager = RAGameManager.FindInstance();
        
        truckDispatcher = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruckDispatcher>();
        if (truckDispatcher != null)
            truckDispatcher.OnFinishedReturning += checkForThreatIncrease;
    }

    #endregion

    #region ThreatLevel

    /// <summary>
    /// Odin's Button lets this run from the inspector.
    /// </summary>
    [Button]
    private void checkForThreatIncrease()
    {
        var threatIncrease = 0;
        // With interval 5, wave 4 gives a jump of 5, wave 29 gives (ceil(10/10)+1)*5 = 10 and wave
        // 34 gives 15.
        if ((gameManager.WaveInfo.WaveNumber + 1) % ZombieThreatIntervall == 0)
        {
				
            var threatJump = (System.Math.Max(0, Mathf.CeilToInt((gameManager.WaveInfo.WaveNumber + 1 - 20) / 10f)) + 1) * ZombieThreatValueIncrease;
            threatIncrease += threatJump;
        }
		
        var mapMission = gameManager.MissionManager.SelectedMission as IMapMission;
        // A rare map adds one on every return.
        if (mapMission != null && mapMission.MapSettings.isRare)
        {
            threatIncrease++;
        }

        if (threatIncrease > 0)
        {
            ZombieThreatLevel += threatIncrease;
        }
    }

    #endregion

    #region Public Methdos

    /// <summary>
    /// Gets the threatLevel for the passed wave (first wave is 0). Higher = harder
    /// </summary>
    /// <param name="wave"></param>
    /// <returns></returns>
    public int GetThreatLevelForWave(int wave)
    {
        // Rounds down to a multiple of the interval, at least 1: wave 12 gives 10, wave 10 gives 5
        // and wave 3 gives 1.
        return Mathf.Max(1,Mathf.FloorToInt(wave / (float)ZombieThreatIntervall - 1f / ZombieThreatIntervall)
            * ZombieThreatIntervall);

    }

    public int GetThreatIteration()
    {
        // Integer division happens before CeilToInt, so level 12 gives 2.
        return Mathf.CeilToInt(zombieThreatLevel / zombieThreaIntervallForIteration);
    }

    #endregion
}
