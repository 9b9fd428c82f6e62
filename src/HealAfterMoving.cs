/*
 * Heals the parent character by healAmount each time it has travelled neededDistanceToHeal during
 * a running wave, summing the distance moved each frame in the XY plane.
 */
using UnityEngine;

public class HealAfterMoving : MonoBehaviour
{
    private RAGameManager gameManager;

    [SerializeField]
    private int healAmount;

    [SerializeField]
    private bool isActive;

    private Vector3 lastPosition;
    private float movedDistance;
    private CharacterBehaviour myChar;

    [SerializeField]
    private float neededDistanceToHeal;

    public bool IsActive
    {
        get => isActive;
        set
        {
            isActive = value;
            // Toggling enabled stops Update completely while inactive; Start reapplies the
            // serialized flag so the two agree.
            enabled = isActive;
        }
    }

    public int HealAmount
    {
        get => healAmount;
        set => healAmount = value;
    }

    public float NeededDistanceToHeal
    {
        get => neededDistanceToHeal;
        set => neededDistanceToHeal = value;
    }

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();

        gameManager = RAGameManager.FindInstance();

        lastPosition = myChar.Position;

        IsActive = isActive;
    }

    private void Update()
    {
        // While no wave runs, lastPosition is not refreshed, so the first frame of the next wave
        // measures all movement since then.
        if (!isActive || !gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }

        var currentPos = myChar.Position;
        float dist = Vector2.Distance(lastPosition, currentPos);

        lastPosition = currentPos;

        //beam me up
        if (dist >= 50)
        {
            // A jump of 50 units or more in one frame counts as a teleport and adds nothing,
            // though lastPosition has already followed it.
            return;
        }

        movedDistance += dist;

        if (movedDistance < neededDistanceToHeal)
        {
            return;
        }

        myChar.Character.Stats.Heal(healAmount);

        // Any excess is dropped: with 10 needed and 3 per frame, the fourth frame reaches 12,
        // heals, and the extra 2 are lost.
        movedDistance = 0;
    }
}
