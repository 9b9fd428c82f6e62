/*
 * Adds speedIncrease as a SpeedFactor buff to the parent character at Start and removes it on
 * destroy, using itself as the buff's key.
 */
using UnityEngine;

public class SpeedBoost : MonoBehaviour
{
    private CharacterBehaviour character;

    [SerializeField]
    private int speedIncrease;

    void Start()
    {
        // Needs a CharacterBehaviour on this object or one of its parents.
        character = GetComponentInParent<CharacterBehaviour>();
        activateSpeedBoost();
    }

    private void activateSpeedBoost()
    {
        character.BuffAccounting.AddBuff(this, (int) BuffType.SpeedFactor, speedIncrease);
    }

    private void OnDestroy()
    {
        character.BuffAccounting.RemoveBuff(this, (int) BuffType.SpeedFactor);

    }
}
