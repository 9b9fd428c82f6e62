/*
 * On enable, moves this effect onto the animated child of its StupidEnemy parent and plays the
 * freeze sound there; without such a parent it does nothing.
 */
using UnityEngine;

public class FreezeEffect : MonoBehaviour
{
    [SerializeField] private VariableSound freezeSound;

    private void OnEnable()
    {
        var enemy = GetComponentInParent<StupidEnemy>();
        if (enemy == null)
        {
            return;
        }

        var animMover = enemy.GetComponentInChildren<MovementAnimation>();
        if (animMover != null)
        {
            // This aligns the effect with the animated visual rather than the enemy's root
            // transform.
            transform.position = animMover.transform.position;
        }


        GameObjectSingleton<AmbientSoundManager>.Instance.TryToPlaySound(freezeSound, transform.position);
    }
}
