/*
 * Scores item containers for a character and moves the character toward the chosen one. A
 * container is a valid target when it is reachable and has not already been looted. Its priority
 * combines nearness, the number of enemies near it and the kind of item inside. Handling walks the
 * character toward the container and picks up the item once the character is within the handler's
 * collider size. Looted containers are remembered so they are not scored as valid again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LootHandler : AbstractTargetHandler<AbstractItemContainer> 
{

    private readonly HashSet<AbstractItemContainer> lootedContainers = new HashSet<AbstractItemContainer>();
    private Bounds collBounds;
    /// <summary>
    /// This buffer is reused by every threat query, so at most ten nearby colliders are counted per
    /// check.
    /// </summary>
    private readonly Collider2D[] overlapAlloc = new Collider2D[10];

    [SerializeField]
    private LayerMask enemyLayerMask;

    private void Start()
    {
        // The bounds are read once at Start, so later changes to the collider do not affect the
        // pickup distance.
        collBounds = GetComponent<Collider2D>().bounds;
    }

    private bool HasArmor => CharacterResponsibleFor.Character.Stats.ArmorSlot != null;

    protected override bool IsValidTargetImpl(AbstractItemContainer target) {


        return CharacterResponsibleFor.Position.IsReachableFrom(target.Position) && !lootedContainers.Contains(target);
    }

    protected override float GetPriorityImpl(AbstractItemContainer target) 
    {

        ICharacterPickup characterPickup = target.ContainedItem;
        float scoreToPickUp = (nearnessScore(target) * threatFactor(target));
        switch (characterPickup)
        {
            case ArmorInstance _:
                // If the character already has armor, any further armor scores a flat 0.1 in place
                // of the nearness and threat score.
                return HasArmor ? 0.1f : scoreToPickUp;
            case UtilityInstance utilityInstance:
            {
                float utilityScore = evaluteUtilityItem(utilityInstance);
                return scoreToPickUp * utilityScore;
                }
            default:
                return 0f;
        }
    }

    private float evaluteUtilityItem(UtilityInstance item) {

        float myHealth = CharacterResponsibleFor.Character.Stats.RemainingHealthPercentage;
        if (myHealth < 0.2f)
            return 10f;
        // Below 20% health any utility item scores 10. Otherwise a health-boosting item scores (1
        // - health) * 0.1, so at 60% health it scores 0.04; every other item scores 0.
        return item.UtilityItemType.BoostedStats.Contains(StatType.Health) ? (1f - myHealth) * 0.1f : 0f;
    }

    private float threatFactor(AbstractItemContainer target) {

        if (!target.TryGetComponent(out CircleCollider2D targetIsVisualIndicator))
            return 0f;
        // Enemies are searched within three times the indicator radius. A container without a
        // CircleCollider2D gets a factor of 0, so its final priority is 0.
        float overlapRange = targetIsVisualIndicator.radius * 3f;

        for (int i = 0; i < overlapAlloc.Length; i++)
        {
            overlapAlloc[i] = null;
        }

        int resultCount = Physics2D.OverlapCircleNonAlloc(target.Position, overlapRange, overlapAlloc, enemyLayerMask.value);
        int enemies = 0;

        for (int i = 0; i < resultCount; i++) {
            if (overlapAlloc[i] != null && overlapAlloc[i].TryGetComponent(out IEnemy e))
                enemies++;
        }

        // With three enemies in range the factor is 1/3; with none it is 1.
        return enemies == 0 ? 1f : 1f / enemies;
    }

    protected override void HandleImpl(AbstractItemContainer target) {

        if (target == null)
            return;
        Vector3 targetPosition = target.Position.ClosestPosition();
        float distance = Vector2.Distance(targetPosition, CharacterResponsibleFor.Position);
        // Within 5 units the character starts running; this method never sets IsRunning back to
        // false.
        if(distance < 5f)
            CharacterResponsibleFor.IsRunning = true;
        CharacterResponsibleFor.MoveTowards(targetPosition, false);


        // The pickup happens only when the distance is below the larger side of the collider
        // bounds.
        if (distance >= Mathf.Max(collBounds.size.x, collBounds.size.y))
            return;

        ICharacterPickup characterPickup = target.PickUpItem();
        characterPickup?.Equip(CharacterResponsibleFor);

        // A multi-use pickup with more than one use left keeps its container eligible; every other
        // case marks the container as looted.
        if(!(characterPickup is IMultiusePickup multiusePickup) || multiusePickup.RemainingUses <= 1)
            lootedContainers.Add(target);
    }
}
