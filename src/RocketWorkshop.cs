/*
 * Room that mirrors the RocketManager's stage as its day count and shows it as a rocket sprite,
 * hammering in new stages after trigger checks. Start marks the rocket as building if it is not
 * ready yet and draws the current stage without animation. When the bus exits and the rocket is
 * ready, building stops. TakeoffSequence marks the rocket as activated, switches the GUI state and
 * moves the camera to the rocket. It then jumps each visible survivor in, shakes, launches and
 * finally ends the game as won.
 */
using System;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;

public class RocketWorkshop : AbstractDayRangeTriggeredRoom
{
    [SerializeField] private float flightSpeed = 10f;
    
    private ZombieThreatManager threatManager;
    [SerializeField] private RocketManager rocketManager;
    [SerializeField] private SpriteRenderer rocketSprite;
    [SerializeField] private Sprite[] stages;
    [SerializeField] private Animator hammerAnimator;
    [SerializeField] private Transform shakeTransform;
    /// <summary>
    /// Index of the sprite currently shown; -1 forces the first refresh to draw.
    /// </summary>
    private int currentDisplayedStage = -1;

    [Header("Animation")]
    [SerializeField] private GameObject activateOnTakeoff;
    [SerializeField] private GameObject deactivateOnTakeoff;
    [SerializeField] private GameObject finalStateLadder;
    [SerializeField] private Animator animator;
    [SerializeField] private Transform tweenTransform;
    private Vector3 rocketStartPosition;
    [SerializeField] private VariableSound sound;

    [Header("Character Jumping")]
    [SerializeField] private float characterJumpDelay = 0.2f;
    [SerializeField] private float characterJumpHeight = 3f;
    [SerializeField] private float characterJumpTime = 0.5f;


    private Vector3 originalPosition;
    /// <summary>
    /// The room needs as many days as the rocket has stages to build.
    /// </summary>
    public override int DaysNeededToPass => rocketManager.NeededStage;
    
    protected override bool Repeating => false;

    protected override void Start()
    {
        threatManager = GameObjectSingleton<ZombieThreatManager>.Instance;
        // Rest positions are stored before any tween, so shakes and takeoff can reset to them.
        originalPosition = shakeTransform.localPosition;
        rocketStartPosition = tweenTransform.localPosition;
        startBuildingRocket();
        RefreshDayCount();
        RefreshRepresentation();
        
        base.Start();
    }

    private void startBuildingRocket()
    {
        if (!rocketManager.IsReady)
        {
            rocketManager.IsBuilding = true;
        }
    }

    protected override void AfterBusExit()
    {
        CheckTrigger();
    }

    protected override void DoTrigger()
    {
        if (rocketManager.IsReady)
        {
            FinishRocket();
        }
    }

    private void FinishRocket()
    {
        rocketManager.IsBuilding = false;
    }

    protected override void IncreaseDaysPassed()
    {
        RefreshDayCount();
    }

    protected override void AfterTriggerCheck()
    {
        RefreshRepresentation(true);
    }

    private void RefreshDayCount()
    {
        // The day count is copied from the shared stage rather than incremented here.
        CurrentDaysPassed = rocketManager.RocketStage;
    }

    private void RefreshRepresentation(bool useHammer = false)
    {
        // Clamped so stages past the last sprite keep the final one; for example, stage 12 with 5
        // sprites shows index 4.
        int spriteIndex = Mathf.Min(CurrentDaysPassed, stages.Length - 1);
        if (currentDisplayedStage == spriteIndex)
        {
            return;
        }

        if (useHammer)
        {
            PlayHammerAnimation(() =>
            {
                // The sprite swap waits for the hammer to land.
                rocketSprite.sprite = stages[spriteIndex];
            });
        }
        else
        {
            rocketSprite.sprite = stages[spriteIndex];
        }

        currentDisplayedStage = spriteIndex;
        // The ladder appears only on the final sprite.
        finalStateLadder.SetActive(spriteIndex == (stages.Length - 1));
    }

    [Button]
    private void PlayHammerAnimation(Action callback)
    {
        hammerAnimator.SetTrigger("hammer");
        DOVirtual.DelayedCall(0.33f, () =>
        {
            callback?.Invoke();
            // Killing running shakes and restoring the rest position keeps repeated shakes from
            // drifting the transform.
            shakeTransform.DOKill();
            shakeTransform.localPosition = originalPosition;
            shakeTransform.DOShakePosition(0.5f, 0.05f, 10, 90, false, true);
        });
    }

    public void TakeoffSequence()
    {
        rocketManager.IsActivated = true;
        GameObjectSingleton<GUIStateManager>.Instance.ChangeState(GUIState.GoingToGame);
        
        SnapCameraToRocket();
        
        LoadInCharacters(() =>
        {
            shakeTransform.DOKill();
            AudioSource soundSource = GameObjectSingleton<SoundSpawner>.Instance.PlaySound(sound, Vector3.zero, 0.4f);
            shakeTransform.DOShakePosition(1f, 0.01f, 20, 90, false, false)
                .SetUpdate(false).OnComplete(() =>
                {
                    tweenTransform.DOKill();
                    activateOnTakeoff.SetActive(true);
                    deactivateOnTakeoff.SetActive(false);
                    animator.SetTrigger("takeOff");
                    // Restores the start position before the flight tween begins.
                    tweenTransform.localPosition = rocketStartPosition;
                    soundSource.Stop();
                    soundSource = GameObjectSingleton<SoundSpawner>.Instance.PlaySound(sound);
                    DOVirtual.DelayedCall(0.91f, () =>
                    {
                        // The rocket climbs 15 units at flightSpeed, which takes 1.5 seconds at
                        // the default speed of 10.
                        float height = 15f;
                        tweenTransform.DOLocalMove(rocketStartPosition + Vector3.up * height, height / flightSpeed)
                            .SetEase(Ease.Linear).SetUpdate(false);
                        DOVirtual.DelayedCall(1f, () =>
                        {
                            // Fires 1 second after the climb starts, ignoring time scale, and ends
                            // the game as won.
                            gameManager.GameOver(true);
                        }, true);
                    }, false);
                });
        });
    }

    private void SnapCameraToRocket()
    {
        ProCamera2D cam = FindObjectOfType<ProCamera2D>();
        // Tweens the first camera target onto the workshop over 0.8 seconds.
        cam.CameraTargets[0].TargetTransform.DOMove(transform.position, 0.8f).SetEase(Ease.InOutSine);
    }

    public void LoadInCharacters(Action loadInFinishedCallback = null)
    {
        var characters = GameObjectSingleton<SurvivorManager>.Instance.AliveSurvivorsInTeam;
        // With no team, the callback fires at once so the takeoff still continues.
        if (characters == null)
        {
            loadInFinishedCallback?.Invoke();
            return;    
        }
        
        // The Equals(null) check also drops destroyed Unity objects that are not C# null.
        var charactersInTeam = characters.Where(c => c != null && !c.Equals(null)).ToArray();
        Vector3 position = transform.position;
        for (int i = 0; i < charactersInTeam.Length; i++)
        {
            CharacterBehaviour character = charactersInTeam[i];
            // Jumps are staggered by characterJumpDelay per index, and each character is hidden on
            // landing.
            CharacterJump(character, position, i * characterJumpDelay, () =>
            {
                character.Hide();
            });
        }

        // Waits until the last jump ends; for example, 3 characters with a 0.2 delay and a 0.5
        // jump time give 0.9 seconds.
        DOVirtual.DelayedCall((characters.Length - 1) * characterJumpDelay + characterJumpTime, () =>
        {
            loadInFinishedCallback?.Invoke();
        }, true).SetUpdate(false);
    }
    
    public void CharacterJump(CharacterBehaviour character, Vector3 destination, float delay = 0f, Action jumpFinishedCallback = null)
    {
        // Invisible characters skip the jump, and their callback runs immediately.
        if (character.IsVisible)
        {
            character.transform.DOJump(destination, characterJumpHeight, 1, characterJumpTime)
                .SetDelay(delay)
                .OnComplete(() =>
                {
                    jumpFinishedCallback?.Invoke();
                });
        }
        else
        {
            jumpFinishedCallback?.Invoke();
        }
    }
}
