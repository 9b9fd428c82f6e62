/*
 * Reacts to damage on the same object's CharacterBehaviour by sometimes sending the attacker away.
 * When the character survives the hit and a roll passes Chance, a TeleporterPrefab is spawned
 * under the attacking StupidEnemy. The teleporter is given a random reachable point within Range
 * of this object as its target.
 */
using Pathfinding;
using PS.Ads;
using UnityEngine;
using Random = UnityEngine.Random;

public class TeleportOnDamage : MonoBehaviour
{
    private CharacterBehaviour character;
    

    public float Chance { get => chance; set => chance = value; }
    [SerializeField] private float chance = 1f;

    public float Range { get => range; set => range = value; }
    [SerializeField] private float range;
    [SerializeField] private GameObject TeleporterPrefab;

    private void OnEnable()
    {
        TryGetComponent(out character);
        character.ReceivedDamage += onDamagaTaken;
    }

    private void OnDisable()
    {
        character.ReceivedDamage -= onDamagaTaken;
    }


    private void onDamagaTaken(IDamagable damagable, Damage damage)
    {
        if (damagable.IsCompletelyDamaged) return;
        // Random.value lies in 0 to 1 inclusive, so a chance of 1 always triggers and 0.25
        // triggers about a quarter of the time.
        if (Random.value <= chance)
        {
            Teleport(damage.dealer);
        }
    }

    private void Teleport(IDamageDealer damageDealer)
    {
        if (damageDealer == null)
        {
            return;
        }
        Vector2 randomPosition = transform.position;
        randomPosition = getRandomPosition();

        
        var enemy = damageDealer as StupidEnemy;
        // The Equals(null) check also catches an enemy whose Unity object has already been
        // destroyed.
        if (enemy == null || enemy.Equals(null)) return;
        var instance = Instantiate(TeleporterPrefab,enemy.transform);
        if (instance.TryGetComponent<ITargetSetter>(out var setter))
        {
            setter.SetTarget(randomPosition);
        }
    }

    private Vector2 getRandomPosition()
    {
        // find random position reachable by player position
        var randomPosition = PathfindingHelper.ClosestPosition((Vector2)transform.position + Random.insideUnitCircle * range);
        var tries          = 0;
        // Each sample is snapped to the closest pathfinding position and retried until it is
        // reachable. The first sample and ten retries are tested; on the eleventh retry the
        // object's own position is returned instead. A Range of 0 puts every sample at the
        // object's own position.
        while (!randomPosition.IsReachableFrom(transform.position))
        {
            randomPosition = PathfindingHelper.ClosestPosition((Vector2)transform.position + Random.insideUnitCircle * range);
            tries += 1;
            if (tries > 10)
            {
                return transform.position;
            }
        }
        return randomPosition;
    }

    public bool IsRandom { get; set; } = true;
}
