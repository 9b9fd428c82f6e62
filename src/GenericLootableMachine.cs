/*
 * A progress-lootable machine that records whoever starts unlocking it as the looter. Once looting
 * finishes, it stops any FactoryChainGenerator under the assigned machine transform and shows the
 * opened sprite.
 */
using __RAScripts.__HelperScripts;
using Sirenix.OdinInspector;
using DG.Tweening;
using UnityEngine;

public class GenericLootableMachine : ProgressLootable, IFactoryHidableMachine
{
    [SerializeField]
    private Transform machine;
    [SerializeField]
    private SpriteRenderer mySpriteRenderer;
    [SerializeField]
    private Sprite openedSprite;

    protected override void onFinishedLooting()
    {
        // The machine reference and the generator are both optional; the sprite swap happens
        // either way.
        if (machine != null)
        {
            FactoryChainGenerator generator = machine.GetComponentInChildren<FactoryChainGenerator>();
            if (generator != null)
            {
                generator.StopMachine();
            }
        }

        mySpriteRenderer.sprite = openedSprite;
    }

    protected override void onStartUnlocking(CharacterBehaviour character)
    {
        assignLooter(character);
    }
}
