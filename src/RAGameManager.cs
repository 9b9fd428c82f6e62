/*
 * Drives the run's wave cycle. Awake resets the temporary balance, loads the save and starts run
 * rating. PrepareWave saves and announces the next wave number, and StartWave builds a day
 * progress and raises the start events. Once a day expires, Update starts a MEC coroutine that
 * raises NightDifficultyIncrease at shrinking intervals; WinWave or GameOver end it.
 * Enemy-to-enemy collisions are off during the night and come back on when it ends or the
 * component is disabled.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;

public sealed class RAGameManager : MonoBehaviour
{
	private GameOverEvaluator goEvaluator;
	  private FinalWaveController finalWaveController;
	  
	  [SerializeField]
	  private MissionSelectionManager missionManager;
	  
	  /// <summary>
	  /// Non-null only while a night runs; Update uses it to start the night coroutine once per
	  /// wave, and WinWave clears it.
	  /// </summary>
	  private Func<IEnumerator<float>> nightTickRoutine;
	  
	  [SerializeField]
	  private float nightWaveTickInterval;
	  
	  public WaveEndCleanup WaveCleanup { get; private set; }
	  
	  [SerializeField]
	  private SaveGameManager saveGameManager;
	  
	  [SerializeField]
	  private RunPersistencyManager runPersistency;
	  
	  [SerializeField]
	  private RunRater runRater;
	  
	  [SerializeField]
	  private float timeUntilNight;
	  
	  public float TimeUntilNight
	  {
	    get
	    {
		    return timeUntilNight;
	    }
	    set
	    {
		    // Read only when StartWave creates a TimeBasedWaveProgress, so a change affects the
		    // next wave, not the running one.
		    timeUntilNight = value;
	    }
	  }
	  
	  public IWaveProgress DayProgress { get; private set; }
	  
	  /// <summary>
	  /// Counts night ticks in the current wave; StartWave resets it, and it shortens the tick
	  /// interval.
	  /// </summary>
	  private int nightTickIteration;
	  private MEC.CoroutineHandle nightTickHandle;
	  private int enemyLayer;
	  
	  public WaveInfo WaveInfo { get; set; } = new WaveInfo();
	  
	  public MissionSelectionManager MissionManager => missionManager;
	
	
	  public IMission[] GetAvailableMissions()
	  {
	    // Lockable missions are kept only when Activatable; any other mission is always kept.
	    return MissionManager.AvailableMissionsForWave(WaveInfo.WaveNumber)
	      .Where(m => {
	        var lockMission = m as ILockableMission;
	        return lockMission == null || lockMission.Activatable;
	      }).ToArray();
	  }
	  
	  public void StartSpecificMission(IMission mission)
	  {
	    MissionManager.SelectedMission = mission;
	    OnMissionSelected?.Invoke();
	    MissionManager.SelectedMission.StartMission();
	  }
	
	  public static RAGameManager FindInstance()
	  {
			return GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<RAGameManager>();
	  }
	  
	  public event Action<int> WaveStarted;
	  public event Action BeforeWaveStart;

	  public event Action<int> WaveWonBegin;
	  public event Action<int> WaveWon;
	  
	  public event Action<bool> BeginGameFinished;
	  public event Action<bool> GameFinished;
	  
	  public event Action<int> BeginPrepareWave;

	  public event Action OnMissionSelected;

	  public event Action DangerTimeStarted;

	  public event Action NightDifficultyIncrease;

	  public event Action OnNewWaveTimeSet;

	  public event Action MissionFinished;

	  public void MarkMissionFinished()
	  {
		MissionFinished?.Invoke();
	    saveGameManager.Save();
	    saveGameManager.Persist();
	  }

	  public void MarkEventFinished()
	  {
	    // Cleared before the save in MarkMissionFinished runs.
	    RunStateFactory.Instance.HasEventChoice = false;
	    MarkMissionFinished();
	  }

	  private void Awake()
	  {
	    missionManager.SelectedMission = null;
	    WaveCleanup = new WaveEndCleanup();
	    // Runs before loadRunState, so the temporary balance is reset before the save is read.
	    cleanupData();
	    loadRunState();
	    startRatableTracking();
	    goEvaluator = new GameOverEvaluator();
	    goEvaluator.SetSurvivorSpawner(GameObjectSingleton<SurvivorManager>.Instance);
	    finalWaveController = GameObjectSingleton<FinalWaveController>.Instance;

	    enemyLayer = LayerMask.NameToLayer("EnemyUnit");
	  }

	  private void stopRatableTracking()
	  {
	    runRater.StopTracking();
	  }

	  private void startRatableTracking()
	  {
	    // Stopping first turns this into a restart when tracking is already running.
	    stopRatableTracking();
	    runRater.StartTracking();
	  }

	  private void loadRunState()
	  {
	    saveGameManager.Load();
	    RunStateFactory.Instance.SetDifficulty(GameObjectSingleton<DifficultySelectionState>.Instance.CurrentDifficulty);
	  }

	  public void InitialStartGame()
	  {
	    StartNextWave();
	  }
	  
	  [Button]
	  public void DebugIncreaseWaveNumber()
	  {
	    WaveInfo.WaveNumber++;
	  }

	  public void PrepareWave(int waveNum)
	  {
	    saveGameManager.Save();
	    saveGameManager.Persist();
	    BeginPrepareWave?.Invoke(waveNum);
	  }

	  public bool IsNight()
	  {
	    // Only a time-based day counts, and only once its progress is strictly above 1.
	    return DayProgress is TimeBasedWaveProgress && DayProgress.Progress > 1.0f;
	  }
	    
	  public void StartWave(int waveNum)
	  {
	    nightTickIteration = 0;
	    WaveInfo.WaveNumber = waveNum;
	    if (finalWaveController.FinalWaveActivated)
	    {
	      DayProgress = new FinalWaveProgress();
	    }
	    else
	    {
	      DayProgress = new TimeBasedWaveProgress(timeUntilNight);
	    }
	    DayProgress.StartWaveProgress();
	    WaveInfo.Start();
	    BeforeWaveStart?.Invoke();
	    WaveStarted?.Invoke(waveNum);
	  }

	  public void IncreaseWaveNum(int amount)
	  {
	    WaveInfo.WaveNumber += amount;
	  }

	  public void WinWave()
	  {
	    var currentWave = WaveInfo.WaveNumber;
	    // WaveWonBegin fires before the day progress is cleaned up and WaveInfo stops; WaveWon
	    // fires after that.
	    WaveWonBegin?.Invoke(currentWave);
	    DayProgress.Cleanup();
	    WaveInfo.Stop();
	    
	    
	    WaveWon?.Invoke(currentWave);
	    
	    // Clearing the routine lets Update start a new night in the next wave.
	    nightTickRoutine = null;
	    
	    setEnemeyIntercollision(true);
	    MEC.Timing.KillCoroutines(nightTickHandle);
	  }

	  private void setEnemeyIntercollision(bool enabled)
	  {
	    Physics2D.IgnoreLayerCollision(enemyLayer, enemyLayer, !enabled);
	  }

	  public void GameOver(bool won)
	  {
	    // On a loss, tracking stops before the finish events fire; on a win, it stops after them.
	    if (!won)
	    {
	      stopRatableTracking();
	    }
	    
	    WaveCleanup.SecureLiveGame(3.0f);
	    WaveInfo.Stop();
		
	    missionManager.SelectedMission = null;
	    BeginGameFinished?.Invoke(won);
	    
	    GameFinished?.Invoke(won);
	    if (won)
	    {
	      stopRatableTracking();
	    }
	    
	    saveGameManager.Save();
	    // Deleting the run state right after saving makes IsThereRunToContinue report no run to
	    // resume.
	    runPersistency.Clear(saveGameManager.ES3File);
	    saveGameManager.Persist();
	    
	    cleanupData();
	  }

	  private void cleanupData()
	  {
	    GameBalance.Instance.TemporaryBalance = default;
	  }

	  public void StartNextWave()
	  {
	    PrepareWave(WaveInfo.WaveNumber + 1);
	  }

	  void Update()
	  {
	    if (WaveInfo.IsWaveRunning)
	    {
	      // A loss is checked every frame while a wave runs, ahead of any night logic.
	      if (goEvaluator.IsGameLost)
	      {
	        GameOver(false);
	        return;
	      }
	      if (DayProgress is FinalWaveProgress)
	      {
	        return;
	      }
	      if (DayProgress.Progress < 1.0f)
	      {
	        return;
	      }
	      if (nightTickRoutine != null)
	      {
		      return;
	      }
	      DangerTimeStarted?.Invoke();
	      
	      nightTickRoutine = nightTicks;
	      // The handle is kept so that WinWave and OnDisable can kill this coroutine.
	      nightTickHandle = MEC.Timing.RunCoroutine(nightTickRoutine());
	      setEnemeyIntercollision(false);
	    }
	  }


	  

	  private void OnDisable()
	  {
		  setEnemeyIntercollision(true);
		  MEC.Timing.KillCoroutines(nightTickHandle);
	  }

	  public void ChangeNightTimer(float newTimeUntilNight)
	  {
		  DayProgress.Cleanup();
		  // Replaces the current progress, even a final-wave one, with a new time-based progress.
		  DayProgress = new TimeBasedWaveProgress(newTimeUntilNight);
		  DayProgress.StartWaveProgress();
		  OnNewWaveTimeSet?.Invoke();
	  }

	  System.Collections.Generic.IEnumerator<float>  nightTicks() {
	    while(WaveInfo.IsWaveRunning)
	    {
		  nightTickIteration++;
	      var interval  = nightWaveTickInterval;
	        // For the first 20 ticks the interval stays fixed. After that it moves linearly toward
	        // 0.5 over 40 ticks, clamped by Lerp. With an interval of 3, tick 40 waits 1.75
	        // seconds and tick 60 onward waits 0.5.
	        if (nightTickIteration > 20)
	        {
		        interval = Mathf.Lerp(nightWaveTickInterval, 0.5f, (nightTickIteration - 20) / 40f);
	        }

	        yield return MEC.Timing.WaitForSeconds(interval);
		// Raised after each wait, so the first increase comes one interval into the night.
		NightDifficultyIncrease?.Invoke();
	    }
	  }

	  public void ForceNightDifficultyIncrease()
	  {
	    NightDifficultyIncrease?.Invoke();
	  }
}
