using System.Linq;
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The truck that carries the squad: it drives out of the base through the gate, appears at the
/// map's entry point and drives in to unload the survivors, and at the end of the day drives off the
/// map and back into the base. Each step is announced by an event.
/// </summary>
public class SurvivorTruck : MonoBehaviour
{
    [Header("Base")]
    [SerializeField]
    private Transform baseParkingPoint;
    [SerializeField]
    private Transform baseGatePoint;

    [Header("Driving")]
    [SerializeField]
    private float driveDuration = 2f;
    [SerializeField]
    private float mapMoveDistance = 4f;
    [SerializeField]
    private Ease driveEase = Ease.InOutSine;

    [SerializeField]
    private SurvivorTruckAnimation truckAnimation;

    /// <summary>
    /// How far the truck drives onto the map before it unloads.
    /// </summary>
    public float MapMoveDistance => mapMoveDistance;

    public bool IsInBase { get; private set; } = true;
    public bool IsOnMap { get; private set; }
    public bool IsDriving { get; private set; }

    public event Action OnLeavingBase;
    public event Action<Vector3> OnStartedDriving;
    public event Action<Vector3> OnAppearedOnMap;
    public event Action OnStartedUnloadingCharacters;
    public event Action<CharacterBehaviour> OnCharacterShown;
    public event Action OnLeavingMap;
    public event Action OnArrivedAtBase;

    private Tween driveTween;
    private TruckCooldownMarker cooldownMarker;

    private void Awake()
    {
        if (truckAnimation == null)
        {
            truckAnimation = GetComponentInChildren<SurvivorTruckAnimation>(true);
        }
        cooldownMarker = GetComponentInChildren<TruckCooldownMarker>(true);
    }

    /// <summary>
    /// The squad gets in and the truck drives from the parking place out through the gate.
    /// </summary>
    public void LeaveBase(Action onLeft)
    {
        IsInBase = false;
        LoadCharacters();
        OnLeavingBase?.Invoke();
        Vector3 target = baseGatePoint != null ? baseGatePoint.position : transform.position;
        DriveTo(target, onLeft);
    }

    /// <summary>
    /// Puts the truck at the map's entry point, drives it MapMoveDistance along the entry point's up
    /// axis and unloads the survivors.
    /// </summary>
    public void AppearOnMap(Transform entryPoint, Action onUnloaded = null)
    {
        IsInBase = false;
        IsOnMap = true;
        Vector3 start = entryPoint != null ? entryPoint.position : transform.position;
        Vector3 direction = entryPoint != null ? entryPoint.up : Vector3.up;
        driveTween?.Kill();
        transform.position = start;
        OnAppearedOnMap?.Invoke(start);
        DriveTo(start + direction.normalized * mapMoveDistance, () =>
        {
            UnloadCharacters();
            onUnloaded?.Invoke();
        });
    }

    /// <summary>
    /// The squad gets back in: the day is won, after which the night sends the truck home.
    /// </summary>
    public void RecallSurvivors(bool instant = false)
    {
        StopCooldown();
        RAGameManager gameManager = RAGameManager.FindInstance();
        if (gameManager == null || !gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }
        LoadCharacters();
        if (instant)
        {
            driveTween?.Kill();
            IsDriving = false;
        }
        gameManager.WinWave();
    }

    /// <summary>
    /// Drives off the map; the callback runs once the truck is gone.
    /// </summary>
    public void StartMovingToBase(Action onLeftMap)
    {
        StopCooldown();
        OnLeavingMap?.Invoke();
        Vector3 direction = transform.up.sqrMagnitude > 0f ? transform.up : Vector3.up;
        DriveTo(transform.position + direction * mapMoveDistance, () =>
        {
            IsOnMap = false;
            onLeftMap?.Invoke();
        });
    }

    /// <summary>
    /// Puts the truck at the gate and drives it to its parking place, where the survivors get out.
    /// </summary>
    public void SpawnInBase()
    {
        driveTween?.Kill();
        IsOnMap = false;
        if (baseGatePoint != null)
        {
            transform.position = baseGatePoint.position;
        }
        Vector3 target = baseParkingPoint != null ? baseParkingPoint.position : transform.position;
        DriveTo(target, () =>
        {
            IsInBase = true;
            OnArrivedAtBase?.Invoke();
            UnloadCharacters();
        });
    }

    public void StopCooldown()
    {
        if (cooldownMarker != null)
        {
            cooldownMarker.Hide();
        }
    }

    private void UnloadCharacters()
    {
        if (IsOnMap && cooldownMarker != null)
        {
            cooldownMarker.Show();
        }
        OnStartedUnloadingCharacters?.Invoke();
        var sender = FindObjectOfType<NightMissionSender>();
        var away = sender == null ? new CharacterBehaviour[0] : sender.RunningMissions.SelectMany(m => m.AssignedCharacters);
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam.Except(away).ToList())
        {
            survivor.transform.position = transform.position + (Vector3)UnityEngine.Random.insideUnitCircle;
            survivor.Show();
            if (!IsOnMap)
            {
                survivor.Stay();
            }
            OnCharacterShown?.Invoke(survivor);
        }
    }

    private void LoadCharacters()
    {
        foreach (var survivor in GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam)
        {
            survivor.Hide();
        }
    }

    private void DriveTo(Vector3 target, Action onArrived)
    {
        driveTween?.Kill();
        Vector3 movement = target - transform.position;
        IsDriving = true;
        if (truckAnimation != null)
        {
            truckAnimation.SetDirection(movement);
            truckAnimation.SetDriving(true);
        }
        OnStartedDriving?.Invoke(movement.sqrMagnitude > 0f ? movement.normalized : Vector3.zero);

        driveTween = transform.DOMove(target, driveDuration).SetEase(driveEase).OnComplete(() =>
        {
            IsDriving = false;
            if (truckAnimation != null)
            {
                truckAnimation.SetDriving(false);
            }
            onArrived?.Invoke();
        });
    }

    private void OnDestroy()
    {
        driveTween?.Kill();
    }
}
