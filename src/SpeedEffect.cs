/*
 * Leaves fading afterimages of a character's sprite every interval seconds. Each copy is taken
 * from the pool at the sprite's position and rotation, fades to invisible over 0.75 seconds, and
 * is then returned to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class SpeedEffect : MonoBehaviour
{
    [SerializeField]
    float interval;

    float lastTime;

    [SerializeField]
    SpriteRenderer sprite;

    [SerializeField]
    SpriteRenderer spritePrefab;

    void OnEnable()
    {
        if (sprite == null)
        {
            sprite = transform.parent.GetComponentInChildren<MovementAnimation>().GetComponent<SpriteRenderer>();
        }
    }

    void Update()
    {
        if (lastTime + interval > Time.time)
        {
            return;
        }

        var trans = sprite.transform;
        GameObjectSingleton<DDPoolFactory>.Instance.Pool.RequestInstance(spritePrefab.transform, out SpriteRenderer spriteP, t =>
        {
            t.SetPositionAndRotation(trans.position, trans.rotation);
        });
        spriteP.sprite = sprite.sprite;
        // Keeps the pooled prefab's colour but copies the source sprite's alpha.
        spriteP.color = new Color(spriteP.color.r, spriteP.color.g, spriteP.color.b, sprite.color.a);
        spriteP.DOFade(0, 0.75f).OnComplete(() => { GameObjectSingleton<DDPoolFactory>.Instance.Pool.ReturnInstance(spriteP.transform); });
        lastTime = Time.time;
    }
}
