/*
 * After a five-second delay, starts raising every survivor added to the team up to the parent
 * character's level, one level at a time.
 */
using DG.Tweening;
using UnityEngine;

public class LevelNewSurvivors : MonoBehaviour
{
    private CharacterBehaviour myChar;
    private SurvivorManager survivorManager;

    private void Start()
    {
        myChar = GetComponentInParent<CharacterBehaviour>();
        survivorManager = GameObjectSingleton<SurvivorManager>.Instance;
        // Survivors added before the delay ends are not raised.
        DOVirtual.DelayedCall(5f, () =>
        {
            survivorManager.SurvivorAdded += equalizeLevel;
        });
    }

    private void OnDestroy()
    {
        survivorManager.SurvivorAdded -= equalizeLevel;
    }

    private void equalizeLevel(CharacterBehaviour survivor)
    {
        if (survivor.Character.Stats.Level < myChar.Character.Stats.Level)
        {
            while (survivor.Character.Stats.Level < myChar.Character.Stats.Level)
            {
                survivor.Character.Stats.Level++;
            }
        }
    }
}
