/*
 * Runs the per-wave recall of survivors to the truck. A wave start begins the cooldown clock. A
 * button press starts a timed engine start, and when that delay ends the truck recalls its
 * survivors and the completion events fire. A wave win clears the recall flag, so the button works
 * again in the next wave. The events let the UI follow each step.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class BackToTruckManager : GameObjectSingleton<BackToTruckManager>
{
  protected override bool dontDestroyOnLoad => false;

  /// <summary>
  /// Initial cooldown delay at the start of a wave
  /// </summary>
  public float InitialCooldown { get => initialCooldown; set => initialCooldown = value; }

  private bool deactivated = true;
  private bool engineStarting = false;

  private float waveStartTime;
  private float engineStartTime;

  private float initialCooldown = 60;
  private float engineStartDuration = 3;

  public float EngineStartDuration { get => engineStartDuration; 
                                     set => engineStartDuration = value; }

  private bool isRecalling;

  RAGameManager gameManager;
  SurvivorTruck truck;

  //UI event transmitters
  public event Action OnButtonPressed;
  public event Action OnEngineStartedStarting;
  public event Action OnEngineFinishedStarting;
  public event Action OnCompleted;
  public event Action OnCountdownStarted;
  public event Action OnAvalibilityChanged;

  /// <summary>
  /// Counts from the wave start: a wave started at t=100 with a 60 s cooldown gives 5 at t=155, and
  /// the value goes negative once that time has passed. While no wave is running, it reports the
  /// full cooldown.
  /// </summary>
  public float CooldownRemaining
  {
    get
    {
      if (!deactivated) return waveStartTime + InitialCooldown - Time.time;
      else return InitialCooldown;
    }
  }

  public float EngineStartingTimeRemaining
  {
    get
    {
      // Measured from the last TriggerReturn call; before the first call it reports the full
      // duration.
      if (engineStarting) return engineStartTime + EngineStartDuration - Time.time;
      else return EngineStartDuration;
    }
  }

  void Start()
  {
    truck = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SurvivorTruck>();
    gameManager = RAGameManager.FindInstance();
    gameManager.WaveStarted += OnWaveStarted;
    gameManager.WaveWon += WaveWon;
  }

  protected override void OnDestroy()
  {
    base.OnDestroy();
    if (gameManager != null)
    {
      gameManager.WaveStarted -= OnWaveStarted;
      gameManager.WaveWon -= WaveWon;
    }
  }

  private void OnWaveStarted(int wave)
  {
    deactivated = false;
    waveStartTime = Time.time;
  }

  private void WaveWon(int wave)
  {
    deactivated = true;
    isRecalling = false;
  }

  public void ButtonWasPressed()
  {
    // Repeated presses are ignored until WaveWon clears isRecalling.
    if (isRecalling) return;

    OnButtonPressed?.Invoke();
    TriggerReturn();
    isRecalling = true;


  }

  public void TriggerReturn()
  {
    engineStartTime = Time.time;
    engineStarting = true;

    OnEngineStartedStarting?.Invoke();

    // Passing false makes the delay follow Time.timeScale, so a paused time scale also holds back
    // Finish.
    DOVirtual.DelayedCall(EngineStartDuration, Finish, false);
  }

  private void Finish()
  {
    truck?.RecallSurvivors();

    // Both events fire together, after the survivors have been recalled.
    OnEngineFinishedStarting?.Invoke();
    OnCompleted?.Invoke();
  }

  public void TryStartEngine()
  {
    truck.GetComponentInChildren<StartingSound>()?.StartEngine();
  }

  public void StopCooldown()
  {

    truck.StopCooldown();
  }
}
