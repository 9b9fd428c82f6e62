/*
 * While a wave is running, heals the owner by level + 1 every intervall seconds, but only while
 * its health is below thresholdPercentage of its maximum.
 */
using UnityEngine;

public class Regeneration : MonoBehaviour
{
    [SerializeField]
    private float intervall;
    private CharacterBehaviour myChar;

    private float lastTime;

    private RAGameManager gameManager;

    [SerializeField]
    private float thresholdPercentage;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();
    }

    private void Update()
    {
        // thresholdPercentage is a fraction: with a maximum of 100 and a value of 0.5, healing
        // stops once health reaches 50.
        if (!gameManager.WaveInfo.IsWaveRunning || myChar.Character.Stats.CurrentHealth >= myChar.Character.Stats.MaxHealth * thresholdPercentage)
        {
            return;
        }

        // lastTime starts at zero, so the first heal below the threshold happens at once.
        if (lastTime + intervall <= Time.time)
        {
            myChar.Character.Stats.Heal(myChar.Character.Stats.Level + 1);
            lastTime = Time.time;
        }
    }
}
