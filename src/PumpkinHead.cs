/*
 * Turns the character's head into a bomb that it throws at enemies. Start swaps the body sprites
 * for a headless sprite, reparents this object under the movement animation, picks a random head
 * and records the head's local pose, parent and sort-point offset. During a running wave, Update
 * throws at most once every 15 seconds. Each throw detaches the head and arcs it onto the nearest
 * enemy within radius, where it explodes, hides and is restored to the recorded pose. Once 7.5
 * seconds have passed since the throw, a hidden head regrows with a new random sprite.
 */
using System.Collections.Generic;
using DG.Tweening;
using Evrivik;
using UnityEngine;
using Utility;

public class PumpkinHead : MonoBehaviour
{
    private CharacterBehaviour myChar;

    [SerializeField]
    private Transform head;
    /// <summary>
    /// Static, so every instance shares this buffer; its contents are only valid right after the
    /// overlap query that filled it.
    /// </summary>
    private static readonly List<Collider2D> overlapCache = new List<Collider2D>();
    private const float interval = 15f;
    [SerializeField]
    private float radius = 7f;
    private float lastTime;
    private RAGameManager gameManager;
    private Vector3 originalHeadPosition;
    private Quaternion originalRotation;
    private Transform targetParent;
    private Transform sortOverRidePoint;
    private Vector3 originalSortPointPos;
    [SerializeField]
    private Explodable explosion;
    [SerializeField]
    private float damageRadius;
    [SerializeField]
    private int damage;
    [SerializeField]
    private SpriteRenderer headRenderer;
    [SerializeField]
    private Sprite[] possibleHeads;
    [SerializeField] private Sprite headlessSprite;
    private PerspectiveSortOrder headSortOrder;
    private Renderer oldHeadLInk;
    [SerializeField]
    private LayerMask enemyMask;

    /// <summary>
    /// NoFilter starts with every filter option off; Start then narrows it to enemyMask.
    /// </summary>
    private ContactFilter2D contactFilter2D = new ContactFilter2D().NoFilter();

    // Start is called before the first frame update
    private void Start()
    {
        contactFilter2D.SetLayerMask(enemyMask);

        var movementAnimation = GetComponentInParent<CharacterBehaviour>().GetComponentInChildren<MovementAnimation>()
            .transform;
        foreach (var spriteRenderer in movementAnimation.GetComponentsInChildren<SpriteRenderer>())
        {
            spriteRenderer.sprite = headlessSprite;
        }

        // The integer overload of Random.Range excludes the upper bound, so any index of
        // possibleHeads can be picked.
        headRenderer.sprite = possibleHeads[Random.Range(0, possibleHeads.Length)];

        headSortOrder = head.GetComponent<PerspectiveSortOrder>();
        // Remembered so the regrown head can relink its sort order after the throw unlinked it.
        oldHeadLInk = headSortOrder.LinkTo;

        transform.SetParent(movementAnimation);
        myChar = GetComponentInParent<CharacterBehaviour>();
        gameManager = RAGameManager.FindInstance();

        var headTransform = head.transform;

        originalHeadPosition = headTransform.localPosition;
        originalRotation = headTransform.localRotation;
        targetParent = head.parent;

        // The head's first child is treated as the sort-override point; it is zeroed during flight
        // and restored on landing.
        sortOverRidePoint = headTransform.GetChild(0);
        originalSortPointPos = sortOverRidePoint.transform.localPosition;
    }

    private void Update()
    {
        var headGameObject = head.gameObject;
        // This runs whether or not a wave is running. Example: a head thrown at t=30 that has
        // landed and hidden regrows at t=37.5.
        if (lastTime + 7.5f <= Time.time && !headGameObject.activeSelf)
        {
            headRenderer.sprite = possibleHeads[Random.Range(0, possibleHeads.Length)];
            headGameObject.SetActive(true);
            head.localScale = Vector3.zero;
            // Scales from zero to full size over one second with an overshooting ease.
            head.DOScale(1f, 1f).SetEase(Ease.OutBack);
            headSortOrder.LinkTo = oldHeadLInk;
        }

        if (!gameManager.WaveInfo.IsWaveRunning)
        {
            return;
        }

        if (lastTime + interval > Time.time)
        {
            return;
        }

        if (!headGameObject.activeSelf)
        {
            headGameObject.SetActive(true);
        }

        var characterPosition = myChar.Position;
        // The returned count bounds how much of overlapCache belongs to this query.
        var amount = Physics2D.OverlapCircle(characterPosition, radius, contactFilter2D, overlapCache);
        var nearest = RaycastHelper.FindNearest<StupidEnemy>(characterPosition, overlapCache, amount);

        if (nearest == null)
        {
            return;
        }

        var enemyTransform = nearest.transform;
        // Unparenting lets the head fly in world space, independent of the character's animation.
        head.SetParent(null);
        headSortOrder.LinkTo = null;
        sortOverRidePoint.localPosition = Vector3.zero;
        var enemyPosition = enemyTransform.position;
        // Flight time scales with distance: an enemy at half of a 7-unit radius gives 0.25 + 0.5 ×
        // 1.25 = 0.875 s, and anything at or past the radius clamps to 1.5 s.
        var duration = Mathf.Lerp(0.25f, 1.5f, Vector3.Distance(transform.position, enemyPosition) / radius);
        head.DOJump(enemyPosition, 3f, 1, duration).SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // The explosion spawns where the enemy is when the head lands, with damage (level
                // + 1) × 20, e.g. 60 at level 2.
                Instantiate(explosion, enemyTransform.position, Quaternion.identity)
                    .Explode(damageRadius, (myChar.Character.Stats.Level + 1) * 20, myChar, new Damage());
                headGameObject.SetActive(false);
                head.SetParent(targetParent);
                var headTransform = head.transform;
                headTransform.localPosition = originalHeadPosition;
                headTransform.localRotation = originalRotation;

                sortOverRidePoint.localPosition = originalSortPointPos;
            });

        // Set only when a throw starts, so both the 15-second cooldown and the 7.5-second regrow
        // timer count from the throw.
        lastTime = Time.time;
    }
}
