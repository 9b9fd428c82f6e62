/*
 * Lets the player command the alive survivors directly while a wave is running. Holding the move
 * button past requiredHoldTime starts forced movement: this object becomes a camera target and
 * eases toward the aimed point, and each survivor it can lock walks to that point plus its own
 * offset. Holding attack instead makes the survivors stay and fire at the point. Releasing hands
 * the squad to the regroup tactic and reverses every lock, buff and visual change through
 * endForcedShooting. Survivor components are cached on enable and whenever a survivor is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Rewired;
using UnityEngine;

public class ShootAtPlayerTarget : MonoBehaviour
{
    [SerializeField]
    private Texture2D activeCursor;
    
    [SerializeField]
    private Sprite controllerMovementPointer;

    [SerializeField]
    private Sprite controllerAttackPointer;
    
    private Sprite currentcontrollerPointer;

    /// <summary>
    /// The action ids are resolved once per instance, when the fields are initialized.
    /// </summary>
    private readonly int moveButtonKey = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.UseRegroup);

    private readonly int attackButtonKey = RewiredActionIdHelper.ConvertToId(RewiredButtonKey.AttackPosition);

    private bool available;

    /// <summary>
    /// Set by ForceDisable. It blocks forced movement until the move input is released, and
    /// LateUpdate then clears it.
    /// </summary>
    private bool forcedDisabled;
    
    private CachedSurvivorInformation[] cachedSurvivors;

    /// <summary>
    /// Holds the forced-movement state from the last LateUpdate. LateUpdate compares it with the
    /// new state so that the start and end events fire only on transitions.
    /// </summary>
    private bool forcedMovementActive;

    /// <summary>
    /// Holds whether the attack button was down at the last check, so OnShootingStateUpdated fires
    /// only when that changes.
    /// </summary>
    private bool forcedShootingActive;

    private ProCamera2D proCam2d;

    [SerializeField]
    private float mouseLerpSpeed = 2f;

    [SerializeField]
    private float controllerLerpSpeed = 10f;

    private SquadRegroupTactic regroupTactic;

    [SerializeField]
    private float requiredHoldTime;

    /// <summary>
    /// Holds the time of the latest move-button press. Both the move check and the attack check
    /// measure the hold time from this value.
    /// </summary>
    private float startTime;

    private SurvivorManager survivorManager;

    [SerializeField]
    private WorldMouseClicker worldMouseClicker;

    [SerializeField]
    private CurrencyLooter currencyLooter;

    private Transform myTransform;
    
    private InputInformation inputInformation;

    private ConsoleCursor consoleCursor;

    private RAGameManager gameManager;

    private KeepTargetPointOnMap mapBounds;

    /// <summary>
    /// Mirrors whether myTransform is registered with ProCamera2D, so SetCameraTarget skips adds
    /// and removes that would repeat.
    /// </summary>
    private bool usingCameraTarget;
    /// <summary>
    /// The last world point aimed at during forced movement; the squad regroups there when the mode
    /// ends.
    /// </summary>
    private Vector3 lastTargetedPositon;

    public event Action<bool> OnShootingStateUpdated;

    void Awake()
    {
        myTransform = transform;
        
        // The lookup is used only when no clicker was assigned in the inspector.
        if (worldMouseClicker == null)
        {
            worldMouseClicker = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<WorldMouseClicker>();
        }

        regroupTactic = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<SquadRegroupTactic>();

        mapBounds = FindObjectOfType<KeepTargetPointOnMap>();

        gameManager = RAGameManager.FindInstance();
        // These subscriptions are removed in OnDestroy; gameManager is used without a null check
        // in both places.
        gameManager.WaveWon += OnWaveWon;
        gameManager.GameFinished += OnGameFinished;
        
        proCam2d = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ProCamera2D>();
        inputInformation = GameObjectSingleton<InputInformation>.Instance;
    }

    private void OnDestroy()
    {
        gameManager.WaveWon -= OnWaveWon;
        gameManager.GameFinished -= OnGameFinished;
    }

    /// <summary>
    /// Winning a wave or finishing the game releases the survivors, the camera target and the
    /// cursor at once.
    /// </summary>
    private void OnGameFinished(bool obj)
    {
        endForcedShooting();
    }

    private void OnWaveWon(int obj)
    {
        endForcedShooting();
    }

    private void OnEnable()
    {
        // The manager is fetched and the cache rebuilt on every enable, so team changes made while
        // this was disabled are picked up.
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        survivorManager.SurvivorAdded += OnSurvivorAdded;
        recacheSurvivors();
    }

    private void OnDisable()
    {
        if (survivorManager != null)
        {
            survivorManager.SurvivorAdded -= OnSurvivorAdded;
        }
    }

    private void OnSurvivorAdded(CharacterBehaviour characterBehaviour)
    {
        recacheSurvivors();
    }
    
    /// <summary>
    /// Builds one entry per alive team survivor, with its components looked up once.
    /// TryGetComponent leaves a missing component as null. Each entry also gets a random offset
    /// 0.75 units from the aimed point, drawn once per rebuild, so commanded survivors spread
    /// around the point instead of stacking on it.
    /// </summary>
    private void recacheSurvivors()
    {
        cachedSurvivors = survivorManager.AliveSurvivorsInTeam.Select((s) => {
            s.TryGetComponent(out AutoFightController controller);
            s.TryGetComponent(out FightHandler fightHandler);
            LineToTarget lineToTarget = s.GetComponentInChildren<LineToTarget>();
            s.TryGetComponent(out DecolideRigidbodies decolider);
			
            return new CachedSurvivorInformation {
                character = s,
                autoFightController = controller,
                fightHandler = fightHandler,
                lineToTarget = lineToTarget,
                decolider = decolider,
				offset = RandomExtension.RandomPointOnUnitCircle(.75f)
            };
        }).ToArray();
    }

    public event Action ForcedMovementStarted;
    
    public event Action ForcedMovementEnded;
    
    void LateUpdate()
    {
        // Outside a running wave nothing is updated; the wave and game events reset the state
        // through endForcedShooting.
        if (!gameManager.WaveInfo.IsWaveRunning)
            return;

        // only use the clicker when moving around camera
        if (!forcedMovementActive && !worldMouseClicker.IsMouseNotOverUI())
            return;

        // Mouse and keyboard users aim at the mouse position. Controller users aim at the screen
        // center, which the clicker turns into a world point.
        bool useMouse = inputInformation.UsingMouse || inputInformation.UsingKeyboard;
        
        Vector3 usedPosition = useMouse ? Input.mousePosition : WorldMouseClicker.ScreenCenterPosition(0);
        Vector3 worldPosition = worldMouseClicker.FindWorldPositionAtScreenTarget(usedPosition);

        if (inputInformation.GetButtonDown(moveButtonKey)) {
            startTime = Time.time;
        }

        // These are snapshots of last frame's flags, taken before this frame updates them, so the
        // transitions below can be detected.
        bool forcedMovement = forcedMovementActive;
        bool forcedShooting = forcedShootingActive;
        
        bool moveState = inputInformation.GetButton(moveButtonKey) && Time.time - startTime > requiredHoldTime;
        bool fightState = inputInformation.GetButton(attackButtonKey);
        bool fightModifierPressed = fightState;
        // Runs before the forcedDisabled check, so shooting events still fire while forced
        // movement is blocked.
        CheckShootingEvent(fightState);
        
        if (fightState) {
            // Holding attack is enough on its own: the hold test is repeated against the last move
            // press without needing the move button. For example, with requiredHoldTime 0.3 and
            // the last move press at t=10, holding attack at t=50 gives 40 > 0.3, so moveState is
            // true.
            moveState = Time.time - startTime > requiredHoldTime;
        }

        // While force-disabled, every frame returns early until moveState is false. That frame
        // clears the flag, and later frames run normally.
        if (forcedDisabled)
        {
            if(!moveState)
                forcedDisabled = false;
            return;
        }
        
        if (moveState) {

            // A missing or empty cache is rebuilt before any survivors are commanded.
            if (cachedSurvivors == null || cachedSurvivors.Length == 0) {
                recacheSurvivors();
            }
            
            forcedMovementActive = true;
            // This block runs once, when forced movement starts. The regroup tactic is switched
            // off only in the move variant, and this transform becomes a camera target.
            if (!forcedMovement)
            {
                if(!fightModifierPressed)
                    regroupTactic.Deactivate();
                
                ForcedMovementStarted?.Invoke();
                
                SetCameraTarget(true);
            }

            if (!fightModifierPressed) {
                float lerpSpeed = useMouse ? mouseLerpSpeed : controllerLerpSpeed;
                // Each frame covers deltaTime * lerpSpeed of the remaining gap; at 60 fps with the
                // mouse that is 0.016 * 2 = 3.2%. The result is then clamped onto the map.
                Vector3 lerpedPosition = Vector3.Lerp(myTransform.position, worldPosition, Time.deltaTime * lerpSpeed);
                lerpedPosition = mapBounds.ClosestPointOnMap(lerpedPosition);
                myTransform.position = lerpedPosition;
            }

            lastTargetedPositon = worldPosition;
            
            foreach (var survivorInfo in cachedSurvivors) {
                CharacterBehaviour cachedSurvivor = survivorInfo.character;
                if (!cachedSurvivor.IsVisible)
                    continue;

                var locks = cachedSurvivor.AutonomousLocks;
                int lockCount = locks.Count;

                // A survivor is skipped when it is not autonomous and is held by locks other than
                // exactly this one. Autonomous survivors, unlocked ones, and ones locked only by
                // this component are taken over.
                if (!cachedSurvivor.Autonomous && lockCount != 0
                                                   && (lockCount != 1 || !locks.Contains(this)))
                    continue;

				// The lock and the shield buff are re-added every frame while a survivor is
				// commanded; endForcedShooting removes both for this object.
				locks.Add(this);
                cachedSurvivor.BuffAccounting.AddBuff(this, (int)StatType.Shield, 1f);
                cachedSurvivor.ForceTarget(null);
                
                FightHandler fighter = survivorInfo.fightHandler;
                AutoFightController controller = survivorInfo.autoFightController;
                
                if (!fightModifierPressed)
                {
                    // The disable lock on the auto-fight controller is removed while moving and
                    // added while attacking, so it follows the attack button frame by frame.
                    controller.DisableLocks.Remove(this);   
                    Vector3 offset = survivorInfo.offset;
                    Vector3 destination = worldPosition + offset;
                    
                    cachedSurvivor.MoveTowards(destination, true);
                }
                else {
                    controller.DisableLocks.Add(this);   
                    cachedSurvivor.Stay();
                    fighter.fightAgainst(worldPosition, false);
                }
                
                LineToTarget lineToTarget = survivorInfo.lineToTarget;
                lineToTarget.useShootTarget = true;
                lineToTarget.shootTargetPosition = worldPosition;
                
                // The Equals(null) check also skips a destroyed component whose reference is still
                // set. Rigidbody separation stays off while a survivor is commanded and is turned
                // back on in endForcedShooting.
                if(survivorInfo.decolider != null && !survivorInfo.decolider.Equals(null))
                    survivorInfo.decolider.enabled = false;
            }

        }
        else {
            forcedMovementActive = false;

            if (forcedMovement) {
                
                // The squad regroups at the last aimed point unless shooting was active and the
                // regroup tactic is already running.
                if(!forcedShooting || !regroupTactic.Activated)
                    regroupTactic.RegroupForPos(lastTargetedPositon);
                
                ForcedMovementEnded?.Invoke();
                
                // This also drops the camera target and resets both cursors.
                endForcedShooting();
            }
        }

        ApplyCursor(moveState, fightModifierPressed);

    }

    /// <summary>
    /// Adding first moves this transform to the camera's current target position. Removing first
    /// moves every registered target to that position, then removes this one with zero duration.
    /// </summary>
    private void SetCameraTarget(bool use) {

        if (use == usingCameraTarget)
            return;

        if (use) {
            myTransform.position = proCam2d.CameraTargetPosition;
            proCam2d.AddCameraTarget(myTransform);
        }
        else {
            
            foreach (var t in proCam2d.CameraTargets) {
                t.TargetTransform.position = proCam2d.CameraTargetPosition;
            }
            proCam2d.RemoveCameraTarget(myTransform, 0);
        }

        usingCameraTarget = use;
    }

    private void ApplyCursor(bool moving, bool fighting) {

        // The hardware cursor is replaced only while moving and attacking together; otherwise it
        // goes back to the default.
        Cursor.SetCursor(moving & fighting ? activeCursor : null, Vector2.one * 32f, CursorMode.Auto);

        Sprite pointerSprite = null;

        // The attack pointer is shown and the camera target dropped while attacking; the movement
        // pointer is shown and the camera target kept while only moving; no pointer is shown
        // otherwise.
        if (moving) {
            
            if (moving & fighting) {
                pointerSprite = controllerAttackPointer;
                SetCameraTarget(false);
            }
            else {
                pointerSprite = controllerMovementPointer;
                SetCameraTarget(true);
            }
        }

        // The console cursor is looked up lazily and updated only when the sprite changes.
        if (pointerSprite != currentcontrollerPointer)
        {
            currentcontrollerPointer = pointerSprite;

            if (consoleCursor == null)
            {
                consoleCursor = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<ConsoleCursor>();
            }
            
            consoleCursor?.Set(pointerSprite);
        }

    }

    /// <summary>
    /// Ends the mode from outside and blocks it until the move input is released. The squad
    /// regroups at the last aimed point unless the regroup tactic is already active.
    /// </summary>
    public void ForceDisable() {
        forcedDisabled = true;
        endForcedShooting();
        if (!regroupTactic.Activated) {
            regroupTactic.RegroupForPos(lastTargetedPositon);
        }
    }

    private void endForcedShooting()
    {
        // Every cached survivor is reset, whether or not it was commanded this time.
        foreach (var survivorInfo in cachedSurvivors) {
            CharacterBehaviour cachedSurvivor = survivorInfo.character;
            cachedSurvivor.AutonomousLocks.Remove(this);
            cachedSurvivor.BuffAccounting.RemoveBuff(this, (int) StatType.Shield);
                    
            survivorInfo.autoFightController.DisableLocks.Remove(this);

            survivorInfo.lineToTarget.useShootTarget = false;
            
            if(survivorInfo.decolider != null && !survivorInfo.decolider.Equals(null))
                survivorInfo.decolider.enabled = true;
        }

        SetCameraTarget(false);
        
        ApplyCursor(false, false);
    }

    /// <summary>
    /// Fires true on the first check with attack held and false on the first check after it is
    /// released.
    /// </summary>
    private void CheckShootingEvent(bool fightModifierPressed) {
        
        if (fightModifierPressed && !forcedShootingActive)
        {
            OnShootingStateUpdated?.Invoke(true);
            forcedShootingActive = true;
            return;
        }

        if (!fightModifierPressed && forcedShootingActive) {
            OnShootingStateUpdated?.Invoke(false);
            forcedShootingActive = false;
        }
    }

    /// <summary>
    /// Survivor components cached by recacheSurvivors. Any component the survivor lacks is null,
    /// and only decolider is checked before use.
    /// </summary>
    private struct CachedSurvivorInformation
    {
        public CharacterBehaviour character;
        public AutoFightController autoFightController;
        public FightHandler fightHandler;
        public LineToTarget lineToTarget;
        public DecolideRigidbodies decolider;
		public Vector3 offset;
    }
}
